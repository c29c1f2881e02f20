/*
 * Lets two players find each other through an HTTP table service and exchange game messages by
 * polling it. Start loads or fetches a player ID. tryAutoMatching then runs
 * renravikMPcreateJoinTable, which polls the table until its status says a match exists;
 * renravikMP_startGameOnCurrentMatch then sets the multiplayer flags, starts the receive loop and
 * sends the rules for review. Outgoing messages are small byte arrays whose first byte is a type
 * code, and they go out only while iAmInDLJMP is set. Incoming ones are polled, rebuilt into bytes
 * and dispatched by receivedMessage to the GameManager. stopMPConnections clears the shared
 * player, table and packet records and the flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class multiplayerSupport : MonoBehaviour
{
	public GameManager delegateReference;
	public UIManagerScript uiManager;

	public bool iAmInMultiplayer;
	/// <summary>
	/// Set once a match starts on the table service; sendMessage drops every message while it is
	/// false.
	/// </summary>
	public bool iAmInDLJMP;
	/// <summary>
	/// True for the side that created the table or won assessMaster; the side that joined a table
	/// gets false.
	/// </summary>
	public bool iAmServer;
	public bool isOpponentReady;

	//multiplayer Personal vars
	[Serializable]
	private class renravikMPPlayerInfo
	{
		public int status;
		public string playerID = string.Empty;
		public string playerName = string.Empty;
		/// <summary>
		/// Seconds between message polls in renravikMPreceiveLoop when above zero.
		/// </summary>
		public float pollFrequency = 3f;

		public static renravikMPPlayerInfo retrieveFromJSON(string jsonString)
		{
			// JsonUtility matches JSON keys to these public field names.
			return JsonUtility.FromJson<renravikMPPlayerInfo>(jsonString);
		}
	}
	;
	[Serializable]
	private class renravikMPTableInfo
	{
		public int status;
		public string tableID;
		/// <summary>
		/// renravikMPcreateJoinTable acts on the values none, joined, complete, waiting and
		/// created.
		/// </summary>
		public string tableStatus;
		/// <summary>
		/// Seconds to wait before asking about the table again while no opponent has joined.
		/// </summary>
		public float pollFrequencyAutomatch;
		public string opponentName;

		public static renravikMPTableInfo retrieveFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<renravikMPTableInfo>(jsonString);
		}
	}
	;
	[Serializable]
	private class renravikMPPacketInfo
	{
		public int status;
		/// <summary>
		/// A value of 1 makes renravikMPcheckForMessages treat the opponent as gone; status 1 means
		/// a message is waiting.
		/// </summary>
		public int timeout;
		
		public static renravikMPPacketInfo retrieveFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<renravikMPPacketInfo>(jsonString);
		}
	}
	;

	private renravikMPPlayerInfo renravikPlayer;
	private renravikMPTableInfo renravikTable;
	/// <summary>
	/// Holds the latest table reply. It is copied into renravikTable only on created or joined, so
	/// later polls reuse that tableID.
	/// </summary>
	private renravikMPTableInfo renravikTableTMP;
	private renravikMPPacketInfo renravikPacket;
	private bool renravikMPLoopForMessages;
	/// <summary>
	/// True while a poll request is in flight, so the receive loop never starts a second one.
	/// </summary>
	private bool renravikMPcheckingMessage;
	/// <summary>
	/// Counts consecutive polls that bring no message.
	/// </summary>
	private int renravikMPemptyMsgCount;

	private string myParticipantID = string.Empty;
	private string OppID = string.Empty;

	public bool isOpponentConnected = true;

	public bool searchingPlayer;

	public bool renravikMPisUp;
	private string MPAppID = "APP_ID";

	private string renravikMPappKey = "YOUR_APP_KEY";
	public string renravikMPURL = "https://multiplayer.example/mp/APP_ID/";
	/// <summary>
	/// With the default 3-second poll, 61 empty polls in a row, over three minutes, lead to
	/// OpponentLeft.
	/// </summary>
	private int renravikMPemptyMsgCountLimit = 60;

	public string opponentName = string.Empty;

	public bool invitingPlayer;

	void Start()
	{
		// Follow-up 0 only loads the ID; no search starts at launch.
		StartCoroutine(this.renravikMPretrievePlayerIDWithFollowUpAction(0));
	}

	#region LEADERBOARD METHODS

	public void retrieveLeaderboardScore(float overallScore, scoreHandler theDelegate)
	{
		if (Social.localUser.authenticated) {
		} else {
			theDelegate(overallScore);
		}
	}

	public void postLeaderboardScore(int overallScore)
	{
		if (Social.localUser.authenticated) {
		}
	}

	public void showLeaderboard()
	{
	}
		
	#endregion

	#region MESSAGE SEND-RECEIVE METHODS

	/// <summary>
	/// The post runs as a background coroutine; a failed post is neither retried nor reported.
	/// </summary>
	public void sendMessage(byte[] message)
	{
		if (this.iAmInDLJMP) {
			StartCoroutine(this.renravikMPsendMessage(message));
		}
	}

	public void OpponentIsSitting(bool does_sit)
	{
		isOpponentReady = does_sit;
	}

	public void sendMyName(string playerName)
	{
		int MYMESSAGELENGTH = 24;
		byte[] message = new byte[MYMESSAGELENGTH];
		// Encodes the stored player name, not the playerName argument, and needs renravikPlayer
		// set.
		byte[] nameByte = System.Text.Encoding.UTF8.GetBytes(renravikPlayer.playerName);
		// Byte 0 holds type 0x05 and bytes 1 to 23 the UTF-8 name. Longer names are cut to 23
		// bytes and shorter ones padded with zeros: a 5-byte name fills bytes 1 to 5 and leaves 6
		// to 23 zero.
		for (int c = 1; c < MYMESSAGELENGTH; c++)
		{
			if (c <= nameByte.Length)
				message[c] = nameByte[c-1];
			else
				message[c] = 0;
		}
		message[0] = 0x05;
		this.sendMessage(message);
	}

	public void sendMazziereAndDeck(int mazziere, int[] arrayDeck)
	{
		// Layout is 0x06, the dealer index, then 40 deck entries of one byte each; arrayDeck needs
		// at least 40 items. Case 0x06 in receivedMessage reads the same layout.
		int MYMESSAGELENGTH = 1 + 1 + 40;
		byte[] message = new byte[MYMESSAGELENGTH];
		message[0] = 0x06;
		message[1] = (byte)mazziere;
		for (int c = 0; c < 40; c++)
		{
			message[c+2] = (byte)arrayDeck[c];
		}
		this.sendMessage(message);
	}

	/// <summary>
	/// Layout is 0x03, a flag saying whether collectables follow, the card index, then one 0 or 1
	/// byte per collectable. Card 7 with flags true, false, true gives 03 01 07 01 00 01.
	/// </summary>
	public void SendCardToPlay(int index_carta, bool[] arrayCollectables = null)
	{
		int MYMESSAGELENGTH = 1 + 1 + 1 ;

		if (arrayCollectables != null)
		{
			MYMESSAGELENGTH = arrayCollectables.Length + 2 + 1;
		}

		byte[] message = new byte[MYMESSAGELENGTH];
		message[0] = 0x03;
		message[1] = (byte)(arrayCollectables != null ? 1 : 0);
		message[2] = (byte)index_carta;

		if (arrayCollectables != null)
		{
			for (int c = 0; c < arrayCollectables.Length; c++)
			{
				message[c+3] = (byte)(arrayCollectables[c] ? 1 : 0);
			}
		}

		this.sendMessage(message);
	}

	/// <summary>
	/// Type 0x09 carries the game type index; receivedMessage takes no action on 0x09.
	/// </summary>
	public void SendRules(RulesBundle myRules)
	{
		byte[] message = new byte[2];
		message[0] = 0x09;
		message[1] = (byte)myRules.game_type_index;
		this.sendMessage(message);
	}

	/// <summary>
	/// Only the game type index travels; the receiver wraps it in a default RulesBundle in case
	/// 0x02 and compares it with its own.
	/// </summary>
	public void SendRulesForReview(RulesBundle myRules)
	{
		byte[] message = new byte[2];
		message[0] = 0x02;
		message[1] = (byte)myRules.game_type_index;
		this.sendMessage(message);
	}

	
	public void SendYouAreMaster()
	{
		iAmServer = false;
		byte[] message = new byte[1+1];
		message[0] = 0x07;
		message[1] = 0x01;
		this.sendMessage(message);
	}

	public void SendYouMayBeMaster()
	{
		byte[] message = new byte[1+1];
		message[0] = 0x07;
		message[1] = 0x03;
		this.sendMessage(message);
	}

	private void SendIAmMaster()
	{
		// Claims the master role locally before telling the peer.
		iAmServer = true;
		byte[] message = new byte[1+1];
		message[0] = 0x07;
		message[1] = 0x00;
		this.sendMessage(message);
	}	

	public void SendIWantToBeMaster()
	{
		byte[] message = new byte[1+1];
		message[0] = 0x07;
		message[1] = 0x02;
		this.sendMessage(message);
	}

	public void SendChangedMind()
	{
		byte[] message = new byte[1+1];
		message[0] = 0x07;
		message[1] = 0x08;
		this.sendMessage(message);
	}

	/// <summary>
	/// Received as 0x08, it marks the opponent as ready through OpponentIsSitting.
	/// </summary>
	public void SendSlaveIsReady()
	{
		byte[] message = new byte[1];
		message[0] = 0x08;
		this.sendMessage(message);
	}

	public void SendAccuseMessage()
	{
		byte[] message = new byte[1];
		message[0] = 0x0A;
		this.sendMessage(message);
	}

	public void SendMoodMsg( int moodMsg )
	{
		byte[] message = new byte[2];
		message[0] = 0x1E;
		message[1] = (byte)moodMsg;
		this.sendMessage(message);
	}

	public void sendMyMsg(string msgToSend)
	{
		// Same layout as sendMyName, with type 0x28 and room for 81 bytes of text; longer text is
		// cut.
		int MYMESSAGELENGTH = 82;
		byte[] message = new byte[MYMESSAGELENGTH];

		for (int c = 0; c < MYMESSAGELENGTH; c++)
			message[c] = 0;

		byte[] msgBytes = System.Text.Encoding.UTF8.GetBytes(msgToSend);
		for (int c = 1; c < MYMESSAGELENGTH; c++)
		{
			if (c <= msgBytes.Length)
				message[c] = msgBytes[c-1];
			else
				message[c] = 0;
		}
		message[0] = 0x28;
		this.sendMessage(message);
	}

	/// <summary>
	/// Dispatches on byte 0. Each case that reads further bytes first checks the length and skips
	/// shorter packets; null or empty input returns at once.
	/// </summary>
	public void receivedMessage(byte[] message_received)
	{
		if (message_received == null || message_received.Length == 0)
			return;

		switch (message_received[0]){
		case 0x01: //Qualcuno mi segnala che e' pronto
			break;
		case 0x02: //regole per review
			if (message_received.Length < 2)
				break;
			RulesBundle theirRules = new RulesBundle();
			// Only the game type comes from the peer; all other rule fields keep their defaults.
			theirRules.initRulesBundle();
			theirRules.game_type_index = message_received[1];
			// When the rules match, the search and invite views are closed before the game starts.
			if (delegateReference.compareMyRulesToOpponent(theirRules)) {
				searchingPlayer = false;
				invitingPlayer = false;
				uiManager.FindingPlayer(searchingPlayer);
				uiManager.InvitingPlayer(invitingPlayer);
				//Partire la partita per definire regole e ruoli  - playerOneRules e playerIsPlayerOne
				delegateReference.StartNewGame();
			} else {
				
			} 
			break;
		case 0x03: //Card Played
			if (message_received.Length < 3)
				break;
			int num_card = message_received[2];
			int collecting_index = message_received[1]-1;
			break;
		case 0x04: //pronto per nuova partita
			break;
		case 0x05: //Message contenente il nome
			break;
		case 0x06: //Message contenente il deck
			if (message_received.Length < 2 + 40)
				break;
			// Byte 1 is the dealer and bytes 2 to 41 the deck order, passed to the slave-side
			// reinit.
			int mazziere = message_received[1];
			int[] deckOrder = new int[40];
			for (int c = 0; c < 40; c++ ) {
				deckOrder[c] = message_received[c+2];
			}
			delegateReference.reInitGameHandForSlave_WithMazziereAndDeck(mazziere, deckOrder);
			break;
		case 0x07: //Message contenente la richiesta di inizializzazione
			if (message_received.Length < 2)
				break;
			if (message_received[1] == 0x00) { //Accetta di buon grado il primo ruolo
				if (!iAmInDLJMP) iAmServer = (message_received[1] == 0x01);
				delegateReference.StartNewGame();
			} else if (message_received[1] == 0x01) {
				if (!iAmInDLJMP) iAmServer = (message_received[1] == 0x01);
				delegateReference.StartNewGame();
			}
			break;
		case 0x08: //Message di pronto per inizio gioco
			OpponentIsSitting(true);
			break;
		case 0x09: //Device ID
			break;
		case 0x0A: //Accusa su carta schiacciata
			break;
		case 0x1E: //Messaggio di stato emotivo
			break;
		case 0x28: //Messaggio da salvare nel database
			break;
		}
	}

	private void CMuserAcceptsOffer(bool isSlave)
	{
		// The role message goes out before the local game starts.
		if (isSlave)
			SendYouAreMaster();
		else
			SendIAmMaster();
		delegateReference.StartNewGame();
	} 

	#endregion

	#region MAX2PLAYER METHODS

	public void tryAutoMatching(bool withAlert)
	{
		searchingPlayer = false;
		renravikMPisUp = false;
		uiManager.hideMessages();

		// Returns false when no player ID is loaded yet; it then starts a fetch that, once done,
		// begins the table search itself.
		this.renravikMPisUp = this.renravikMPavailable(1);
		
		if (this.renravikMPisUp)
		{
			searchingPlayer = true;
			StartCoroutine(this.renravikMPcreateJoinTable(delegateReference.myRules));
		}

		// An ID loaded from the preferences starts the search at once; that is no error.
		if (!this.renravikMPisUp && !searchingPlayer)
		{
			uiManager.MPMatchingError();
		}
		else
		{
			uiManager.FindingPlayer(searchingPlayer);
		}
	}

	public void StopAutoMatching()
	{
		// Clearing searchingPlayer right after also keeps the next table poll from rescheduling.
		StartCoroutine(this.renravikMPcancelAutomatch());

		searchingPlayer = false;
		uiManager.FindingPlayer(searchingPlayer);
	}

	public void tryInviting(bool withAlert)
	{
	}

	public void StopInvitations()
	{
		invitingPlayer = false;
		uiManager.InvitingPlayer(invitingPlayer);
	}

	#endregion


	#region MP-STARTEND & HELPER METHODS

	public void assessMaster()
	{
		// Both peers run this with the IDs swapped, and renravikCompareStrings returns opposite
		// answers for swapped arguments unless the weights tie, so normally exactly one side
		// becomes server.
		iAmServer = renravikCompareStrings(myParticipantID, OppID); 
	}

	bool renravikCompareStrings(string str1, string str2)
	{
		// The longer UTF-8 encoding wins. At equal length, each position where one byte is larger
		// adds 2 to the power of that position to that side. For ab against ba, position 0 adds 1
		// to the second and position 1 adds 2 to the first, so the first wins.
		byte[] str1Bytes = System.Text.Encoding.UTF8.GetBytes(str1);
		byte[] str2Bytes = System.Text.Encoding.UTF8.GetBytes(str2);

		if (str1Bytes.Length > str2Bytes.Length) return true;
		if (str1Bytes.Length < str2Bytes.Length) return false;

		double str1Weight, str2Weight;
		str1Weight = str2Weight = 0;
		for (int c = 0; c < str1Bytes.Length; c++)
		{
			if (str1Bytes[c] > str2Bytes[c])
				str1Weight += Mathf.Pow(2,c);
			else if (str1Bytes[c] < str2Bytes[c])
				str2Weight += Mathf.Pow(2,c);
		}

		return str1Weight > str2Weight;
	}

	public void stopMPConnections()
	{
		// renravikMPreceiveLoop exits after its current wait. Clearing renravikPlayer makes the
		// next renravikMPavailable call reload the ID.
		renravikMPLoopForMessages = false;
		iAmServer = false;
		iAmInMultiplayer = false;
		isOpponentReady = false;
		isOpponentConnected = false;
		searchingPlayer = false;
		invitingPlayer = false;
		opponentName = string.Empty;
		renravikTable = null;
		renravikPacket = null;
		renravikPlayer = null;
	}

	#endregion

	#region RENRAVIK MULTIPLAYER TECH METHODS

	/// <summary>
	/// True only with a network connection and a loaded player ID. With no ID it starts a fetch
	/// using followUpAction and returns false for now, so false is not final.
	/// </summary>
	public bool renravikMPavailable(int followUpAction = 0)
	{
		bool result = false;
		switch (Application.internetReachability)
		{
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				result = true;
				break;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				result = true;
				break;
			default:
				result = false;
				break;
		}
		if (result)
		{
			if (this.renravikPlayer != null && this.renravikPlayer.playerID != string.Empty)
			{
				result = true;
			}
			else
			{
				result = false;
				StartCoroutine(this.renravikMPretrievePlayerIDWithFollowUpAction(followUpAction));
			}
		}
		return result;
	}

	/// <summary>
	/// One matchmaking step. With no stored table it posts a new table request; with one, it
	/// queries that table by ID. Replies: none stops, joined or complete starts the match, waiting
	/// or created waits and calls this coroutine again.
	/// </summary>
	public IEnumerator renravikMPcreateJoinTable(RulesBundle myRules)
	{
		if (this.renravikPlayer == null)
		{
			// Follow-up 1 restarts this coroutine once the ID is known.
			StartCoroutine(this.renravikMPretrievePlayerIDWithFollowUpAction(1));
			yield break;
		}

		string myURL = renravikMPURL + "table";
		
		WWWForm myForm = new WWWForm();
		Dictionary<string, string> headers = myForm.headers;
		headers["appKey"] = renravikMPappKey;
		headers["playerID"] = renravikPlayer.playerID;

		byte[] postData;

		// WWW sends a GET when the post data is null and a POST otherwise.
		if (this.renravikTable != null && this.renravikTable.tableID != string.Empty)
		{
			myURL += "/" + this.renravikTable.tableID;
			postData = null;
		}
		else
		{
			// gameRulesID is always sent as 0; myRules is not read here.
			myForm.AddField("gameRulesID", 0);
			postData = myForm.data;
		}

		WWW request = new WWW(myURL, postData, headers);
		yield return request;
		if (request.error != null)
		{
			renravikMPisUp = false;
			searchingPlayer = false;
			uiManager.FindingPlayer(searchingPlayer);
			uiManager.MPMatchingError();
		}
		else
		{
			string jsonString = request.text;
			
			this.renravikTableTMP = renravikMPTableInfo.retrieveFromJSON(jsonString);
			if (this.renravikTableTMP.tableStatus.Equals("none"))
				yield break;
			if (this.renravikTableTMP.tableStatus.Equals("joined") || this.renravikTableTMP.tableStatus.Equals("complete"))
			{
				// joined means this side entered a table someone else opened, so the peer is
				// master.
				if (this.renravikTableTMP.tableStatus.Equals("joined"))
				{
					iAmServer = false;
					this.renravikTable = this.renravikTableTMP;
				}
				opponentName = renravikTableTMP.opponentName;
				renravikMP_startGameOnCurrentMatch();
			}
			else if (this.renravikTableTMP.tableStatus.Equals("waiting") || this.renravikTableTMP.tableStatus.Equals("created"))
			{
				// created means this side opened the table and will be master.
				if (this.renravikTableTMP.tableStatus.Equals("created"))
				{
					iAmServer = true;
					this.renravikTable = this.renravikTableTMP;
				}
				yield return new WaitForSeconds(this.renravikTable.pollFrequencyAutomatch);
				// Polling stops once a match has begun, which prevents a second game start, or once
				// the search is cancelled.
				if (!iAmInMultiplayer && searchingPlayer) StartCoroutine(this.renravikMPcreateJoinTable(delegateReference.myRules));
			}
		}

	}

	public IEnumerator renravikMPcancelAutomatch()
	{
		if (this.renravikTable != null && this.renravikTable.tableID != string.Empty)
		{
			yield return null;
		}
	}

	public IEnumerator renravikMPgameCompleted()
	{
		// Posts tableStatus done for the current table; a failed request ends the coroutine
		// silently.
		if (this.renravikTable != null && this.renravikTable.tableID != string.Empty)
		{
			string myURL = renravikMPURL + "table/" + this.renravikTable.tableID;
			
			WWWForm myForm = new WWWForm();
			Dictionary<string, string> headers = myForm.headers;
			headers["appKey"] = renravikMPappKey;
			myForm.AddField("tableStatus", "done");
			byte[] postData = myForm.data;
			
			WWW request = new WWW(myURL, postData, headers);
			yield return request;
			if(request.error != null)
			{
				yield break;
			}
			else
			{
				string jsonString = request.text;
			}
		}
	}

	/// <summary>
	/// Prefers the ID, name and poll frequency saved in PlayerPrefs, rebuilding the player record
	/// from a JSON string. Only when the ID or frequency is missing does it ask the user endpoint
	/// and save the reply. Follow-up 1 then starts a table search; 0 only loads.
	/// </summary>
	private IEnumerator renravikMPretrievePlayerIDWithFollowUpAction(int followUpAction)
	{
		if (PlayerPrefs.HasKey("renravikMPPlayerID") && PlayerPrefs.HasKey("renravikMPpollFrequency"))
		{
			string theID = PlayerPrefs.GetString("renravikMPPlayerID");

			string theName = string.Empty;
			if (PlayerPrefs.HasKey("renravikMPPlayerName"))
				theName = PlayerPrefs.GetString("renravikMPPlayerName");
			
			float theFreq = PlayerPrefs.GetFloat("renravikMPpollFrequency");
			
			string playerJSON = "{\"playerID\":\"" + theID + "\", \"playerName\":\"" + theName + "\", \"pollFrequency\":\"" + theFreq + "\"}";
			this.renravikPlayer = renravikMPPlayerInfo.retrieveFromJSON(playerJSON);
			if (followUpAction == 1)
			{
				uiManager.hideMessages();
				searchingPlayer = true;
				uiManager.FindingPlayer(searchingPlayer);
				StartCoroutine(this.renravikMPcreateJoinTable(delegateReference.myRules));
			}
		}
		else
		{
			string myURL = renravikMPURL + "user";
			
			WWWForm myForm = new WWWForm();
			Dictionary<string, string> headers = myForm.headers;
			headers["appKey"] = renravikMPappKey;
			
			WWW request = new WWW(myURL, null, headers);
			yield return request;
			// On failure nothing is saved, renravikPlayer keeps its old value and no follow-up
			// runs.
			if(request.error != null)
			{
				yield break;
			}
			else
			{
				string result = request.text;
				this.renravikPlayer = renravikMPPlayerInfo.retrieveFromJSON(result);
			}
			
			PlayerPrefs.SetString("renravikMPPlayerID", this.renravikPlayer.playerID);
			PlayerPrefs.SetString("renravikMPPlayerName", this.renravikPlayer.playerName);
			PlayerPrefs.SetFloat("renravikMPpollFrequency", this.renravikPlayer.pollFrequency);
			if (followUpAction == 1)
			{
				uiManager.hideMessages();
				searchingPlayer = true;
				uiManager.FindingPlayer(searchingPlayer);
				StartCoroutine(this.renravikMPcreateJoinTable(delegateReference.myRules));
			}
		}
	}

	/// <summary>
	/// Runs one poll at a time: it waits in half-second steps for the running check to finish, then
	/// pauses for the poll frequency, or 1 second if that is not positive.
	/// </summary>
	private IEnumerator renravikMPreceiveLoop()
	{
		this.renravikMPLoopForMessages = true;
		renravikMPemptyMsgCount = 0;
		while (this.renravikMPLoopForMessages)
		{
			StartCoroutine(this.renravikMPcheckForMessages());
			while (this.renravikMPcheckingMessage)
			{
				yield return new WaitForSeconds(0.5f);
			}
			if (this.renravikPlayer != null && this.renravikPlayer.pollFrequency > 0f)
			{
				yield return new WaitForSeconds(this.renravikPlayer.pollFrequency);
			}
			else
			{
				yield return new WaitForSeconds(1f);
			}
		}
	}

	private IEnumerator renravikMPsendMessage(byte[] dataToSend)
	{
		// Needs renravikTable and renravikPlayer set; the bytes travel as text in the message form
		// field through UTF8.GetString.
		string myURL = renravikMPURL + "table/" + this.renravikTable.tableID + "/" + this.renravikPlayer.playerID + "/msg";

		WWWForm myForm = new WWWForm();
		Dictionary<string, string> headers = myForm.headers;
		headers["appKey"] = renravikMPappKey;
		
		myForm.AddField("message", System.Text.Encoding.UTF8.GetString(dataToSend));
		byte[] postData = myForm.data;
		
		WWW request = new WWW(myURL, postData, headers);
		yield return request;
		if(request.error != null)
		{
			yield break;
		}
	}
	
	/// <summary>
	/// Timeout 1 ends the match, status 1 carries a message, and anything else counts as an empty
	/// poll. Both answered paths clear renravikMPcheckingMessage so the loop can go on.
	/// </summary>
	private IEnumerator renravikMPcheckForMessages()
	{
		this.renravikMPcheckingMessage = true;
		string myURL = renravikMPURL + "table/" + this.renravikTable.tableID + "/" + this.renravikPlayer.playerID + "/msg";

		WWWForm myForm = new WWWForm();
		Dictionary<string, string> headers = myForm.headers;
		headers["appKey"] = renravikMPappKey;
		
		WWW request = new WWW(myURL, null, headers);
		yield return request;
		if(request.error != null)
		{
			// Clearing the flag lets the loop retry after a network error.
			this.renravikMPcheckingMessage = false;
			yield break;
		}
		else
		{
			string jsonString = request.text;
			
			this.renravikPacket = renravikMPPacketInfo.retrieveFromJSON(jsonString);
			if (this.renravikPacket.timeout == 1)
			{
				isOpponentConnected = false;
				delegateReference.OpponentLeft();
			}
			else if (this.renravikPacket.status == 1)
			{
				this.renravikMPemptyMsgCount = 0;
				// The bytes arrive as a JSON Buffer object; stripping its fixed prefix and suffix
				// leaves a comma list. A reply carrying data [8] with timeout 0 becomes the text 8
				// and so one byte 0x08.
				jsonString = jsonString.Replace("{\"status\":1,\"message\":{\"type\":\"Buffer\",\"data\":[", string.Empty);
				jsonString = jsonString.Replace("]},\"timeout\":" + this.renravikPacket.timeout + "}", string.Empty);
				string[] theBPackets = jsonString.Split(new char[]{','});
				byte[] bMessage = new byte[theBPackets.Length];
				for(int c = 0; c < bMessage.Length; c++)
				{
					bMessage[c] = (byte)int.Parse(theBPackets[c]);
				}
				this.receivedMessage(bMessage);
			}
			else
			{
				// A received message resets this count, so only unbroken runs of empty polls add
				// up.
				this.renravikMPemptyMsgCount++;
				if (this.renravikMPemptyMsgCount > renravikMPemptyMsgCountLimit)
				{
					isOpponentConnected = false;
					delegateReference.OpponentLeft();
				}
			}
			this.renravikMPcheckingMessage = false;

		}
	}

	private void renravikMP_startGameOnCurrentMatch()
	{
		// Setting iAmInMultiplayer halts table polling, and iAmInDLJMP lets sendMessage post. The
		// receive loop then starts, and the rules go to the peer for review.
		this.iAmInMultiplayer = true;
		this.iAmInDLJMP = true;
		delegateReference.showWaitingView(true);
		StartCoroutine(this.renravikMPreceiveLoop());

		SendRulesForReview(this.delegateReference.myRules);

	}
	#endregion
}
