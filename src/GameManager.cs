using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;
using GoogleMobileAds.Api;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When true, setSizes reserves no banner strip and RequestBanner creates no banner; enableAds
    /// sets it to the inverse of its argument, so enabling ads clears it.
    /// </summary>
    public bool isAppPaidFor = false;
    /// <summary>
    /// Pixel size of the screen, refreshed in setSizes.
    /// </summary>
    float screenWidth;
    float screenHeight;
	/// <summary>
	/// Table size in world units: the height is the camera's orthographic size times 2, shrunk by
	/// the banner share, and the width keeps the screen aspect, so a 1080×1920 portrait screen with
	/// orthographic size 5 gives a width of 5.625.
	/// </summary>
	float relativeScreenWidth;
	float relativeScreenHeight;
	/// <summary>
	/// World coordinates of the table's bottom-left corner; table-relative positions in this class
	/// are turned into world positions by adding these. They come from the unshrunk height, so the
	/// banner strip is taken from the top of the table.
	/// </summary>
	float screenX0;
	float screenY0;
	/// <summary>
	/// Compared with the current Screen size in Update to detect a resolution change.
	/// </summary>
	public float lastScreenWidth;
	public float lastScreenHeight;
    /// <summary>
    /// Banner size in pixels after the scaling in setSizes; absoluteAdShiftH is that height as a
    /// fraction of the screen height.
    /// </summary>
    float actualAdShiftH;
    float actualAdShiftW;
    float absoluteAdShiftH;
	/// <summary>
	/// Base banner size, 320 by 50, whose ratio setSizes keeps when it scales the strip to the
	/// screen width.
	/// </summary>
	float originalAdShiftH = 50;
	float originalAdShiftW = 320;
	CardModel currentCard;
	Vector3 currentCardOffset;
	/// <summary>
	/// Selects which AnimCompleted event AddObjectToAnimationStack subscribes to for an object.
	/// </summary>
	enum animatedObjectType { None = -1, Card, CoinsPile };
	public UIManagerScript uiManager;
    public bool forceRestartGame = false;
    public renravikBetWheel playerControls;
    public gameViewUI gameView;
	public gameViewBackground myBackground;

	public GameObject cardPrefab;
	/// <summary>
	/// deck[i] is the card object for card id i, 0 to 39; ids stay fixed, only pile order and
	/// stacking order change.
	/// </summary>
	public CardModel[] deck;
	/// <summary>
	/// Pile order: deck_pointer[p] is the card id at pile position p, where position top_index is
	/// the next card dealt and position 0 is the bottom.
	/// </summary>
	int[] deck_pointer;
	/// <summary>
	/// Highest filled pile position; -1 means the pile is empty.
	/// </summary>
	int top_index;
	/// <summary>
	/// Render stacking: slot s holds the card id drawn with sortingOrder s, so slot 39 is
	/// frontmost; bringCardToFront and sendCardToBack keep it a permutation of 0 to 39.
	/// </summary>
	int[] cards_sorting;
	public deckAssetsHandler deckHandler;

	/// <summary>
	/// One PlayerModel per seat, indexed by seat number 0 to 5; seat 0 sits at the bottom of the
	/// screen and is the seat the on-screen controls act for.
	/// </summary>
	PlayerModel[] player;
	Dictionary<int, List<string>> playerNames;
	int NumPlayers = 6;
	/// <summary>
	/// Turn order: the first NumSittingPlayers entries are seat numbers, rotated by
	/// SortPointingPlayersWithBancoBeing so the Banco is the last entry.
	/// </summary>
	int[] PointerPlayers;
	int NumSittingPlayers;
	/// <summary>
	/// Index into PointerPlayers of the seat whose turn it is, not a seat number; -1 when no game
	/// runs.
	/// </summary>
	int ActivePlayer = -1;
	/// <summary>
	/// Seat number of the Banco, -1 before the first hand of a game.
	/// </summary>
	int Banco = -1;
	/// <summary>
	/// Hands per game; 0 means no limit, as handled in EndMano.
	/// </summary>
	int numHands;
	/// <summary>
	/// Count of hands started in the current game; StartMano increments it before dealing, so it is
	/// 1 during the first hand.
	/// </summary>
	int Mano = -1;
	/// <summary>
	/// Seat whose total was last computed with the matta in hand, or -1; StartMano clears it for
	/// each new hand and a value of 0 or more also forces a reshuffle there.
	/// </summary>
	int ThereIsMatta = -1;
	/// <summary>
	/// Seat that first reached 7.5 with exactly two cards in the current hand, or -1; StartMano may
	/// hand the Banco to it.
	/// </summary>
	int WhoHas7mezzoRealeFirst = -1;
	/// <summary>
	/// While set, ReleaseGameStatus waits before starting the next turn; checkForGameStatus sets it
	/// after a restore and HoldCurrentGame clears it.
	/// </summary>
	bool PutGameOnHold = false;
	/// <summary>
	/// Makes a waiting ReleaseGameStatus exit, which ends the chain of turn coroutines.
	/// </summary>
	bool GameShallStop = false;
	/// <summary>
	/// Set when a stop is requested during an AI turn; StartNewGameWithParameters waits until
	/// ReleaseGameStatus clears it.
	/// </summary>
	bool GameStopping = false;
	/// <summary>
	/// True while playerAction runs up to its dispatch; StartNewGameWithParameters waits for it to
	/// drop before resetting the table.
	/// </summary>
	bool PlayerActionInProgress = false;
	/// <summary>
	/// When set, playerAction shows no action message and ReleaseGameStatus does not yield inside
	/// its hold loop.
	/// </summary>
	bool SKIP_FLAG = false;
    /// <summary>
    /// Sentinel score that CardScoreValue returns for the matta; totals never add it, they test for
    /// it and apply the matta rules instead.
    /// </summary>
    const int MATTA_VALUE = 100;
    /// <summary>
    /// Defaults only: StartNewGameWithParameters replaces them and sets minBet to a tenth of
    /// maxBet.
    /// </summary>
    float startingBudget = 100;
    float minBet = 5;
	float maxBet = 50;
	/// <summary>
	/// Pause lengths in seconds for the polling loops: SleepTime inside the hold loop, HoldTime
	/// between game steps.
	/// </summary>
	float SleepTime = 0.3f;
	float HoldTime = 0.5f;
	/// <summary>
	/// Fan geometry for face-up cards: the radius is set per card to 1.5 times its height, the
	/// aperture is the total spread in radians, and the max gap is the tilt given to a lone face-up
	/// card.
	/// </summary>
	float playerHandRadius;
	float playerHandAperture = 0.75f;
	float playerHandApertureMaxGap = 0.2f;
    float standardSleepTime = 0.1f;
    float standardLongSleepTime = 0.25f;
	/// <summary>
	/// Per-seat anchor on the table edge, in table-relative units, set in initPlayerLocations and
	/// again in resizeView.
	/// </summary>
	Vector3[] playerPos0;
	/// <summary>
	/// Per-seat scale for the highlight objects: wide and flat for the top and bottom seats, narrow
	/// and tall for the side seats.
	/// </summary>
	Vector3[] playerScales;
	/// <summary>
	/// Per-seat rotation in radians that turns seat-local offsets, whose y axis points toward the
	/// table centre, into table axes.
	/// </summary>
	float[] playerAngle;
	/// <summary>
	/// Per-seat rectangle on the table edge, rebuilt from the table size in initPlayerLocations and
	/// resizeView.
	/// </summary>
	Rect[] playerArea;
	/// <summary>
	/// Offsets from a seat anchor in seat-local axes; LCTransformPoint rotates them by the seat
	/// angle before they are used.
	/// </summary>
	Vector2 playerDeckPos;
	Vector2 playerBetPos;
	Vector2 playerScorePos;
	Vector2 playerBudgetPos;
	Vector2 playerNamePos;
	Vector2 playerMsgPos;

	public ModeHighlight modeHighlightObject;
	public ModeHighlight bancoHighlightObject;

	public GameObject playerHighlightPrefab;
	playerHighlightModel[] playersHighlights;
	public GameObject pointTagPrefab;
	pointsTagModel[] pointTags;
	public GameObject coinsPilePrefab;
	coinsPileModel[] coinsPiles;
	public GameObject playerInfoPrefab;
	playerInfoModel[] playersInfos;
	public GameObject playerBudgetPrefab;
	playerBudgetModel[] playersBudgets;
	
    /// <summary>
    /// Objects with an animation in flight; areItemsAnimating reports whether it is non-empty, and
    /// most coroutines poll that before their next step.
    /// </summary>
    List<GameObject> animatedItems;

	public RulesBundle myRules;
	public StatsBundle myStats;
    public multiplayerSupport myMultiplayerSupport;
    public int num_backgrounds = 17;
    public int settings_deck_index = 0;
    /// <summary>
    /// True while drawAllCards waits for deck images; checkForGameStatus polls it before rebuilding
    /// a restored table.
    /// </summary>
    bool deckLoading = false;
    public int settings_background_index = 0;
    /// <summary>
    /// Card id that CardScoreValue scores as the matta.
    /// </summary>
    public int settings_matta_index = 9;

    /// <summary>
    /// Both are 1 here, which makes StartMano pass the Banco to the next seat and reshuffle at
    /// every hand after the first.
    /// </summary>
    int BancoGoesAt = 1;
    int ShuffleDeckAt = 1;
    BannerView bannerView;


    public bool there_is_music = false;
	public bool there_is_sound = true;
	public float musicVolume = 0.5f;
	public float soundVolume = 0.9f;
// currency
// ------------------------------------------------------------------
	public List<string> Currencies;
    /// <summary>
    /// Index into Currencies used for every amount label.
    /// </summary>
    public int CurrencyIndex = 3;

// sounds
// ------------------------------------------------------------------
    public AudioClip sound_shuffle, sound_flip, 
					sound_fruscio, sound_win, sound_lose, 
					sound_select, sound_done, sound_trash, 
					sound_7mezzo, sound_carta, 
					sound_coin_start, sound_coin_end, sound_kick, 
					sound_register, sound_sballa, sound_sta;
	public AudioSource audio;
	UnityEngine.Object[] myMusic;
	/// <summary>
	/// List in its first num_unknowns entries; ShuffleDeck fills it with 0 to 39 and dealing to any
	/// seat above 0 removes the dealt card id from it.
	/// </summary>
	int[] unknowns;
	int num_unknowns;
	/// <summary>
	/// Smallest value the matta adds on top of a total; the scoring and AI code compare it with 1
	/// and 0.5 to pick rules.
	/// </summary>
	float MinValoreMatta = 0.5f;
	/// <summary>
	/// Per-AI-level tuning table indexed by (int)ai_index: column 2 is the player risk limit,
	/// column 3 the minimum bet factor and column 4 the Banco risk limit; AIinit fills it.
	/// </summary>
	float[,] AIsP = new float[6,6];

	/// <summary>
	/// Order matters: setSizes fills the table size that initAllValues needs for the seat anchors,
	/// the seat objects and the deck must exist before checkForGameSettings redraws cards, and
	/// checkForGameStatus runs last because restoring a saved hand touches all of them.
	/// </summary>
	void Start () 
	{
        // Recording the current size first keeps Update from starting a resize on the first frame.
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
        Screen.orientation = ScreenOrientation.Portrait;
        setSizes();

        audio = GetComponent<AudioSource>();
		// Loads every AudioClip in the music resources folder; playMusic and playRandomMusic index
		// into this array.
		myMusic = Resources.LoadAll("music", typeof(AudioClip));
		playMusic(0);
		myBackground.resizeBackground();

        initAllValues();
        AIinit();
        
        gameView.showMultiplayerOpponentInfo(false, string.Empty);
        initPointsTags(NumPlayers);
        initCoinsPiles(NumPlayers);
        initPlayersInfos(NumPlayers);
        initPlayersBudgets(NumPlayers);
        initPlayersHighlights(NumPlayers);
        initDeck();
		// The seat arrays are created after the seat objects; readGameStatus or StartGame fills
		// them later.
		PointerPlayers = new int[NumPlayers];
        player = new PlayerModel[NumPlayers];
        for (int i = 0; i < NumPlayers; i++)
        {
            // Each seat starts named by its number; StartNewGameWithParameters or readGameStatus
            // replaces the name.
            player[i] = new PlayerModel(""+i);
        }
        initPlayerNames();
        animatedItems = new List<GameObject>();
        checkForGameSettings();


        uiManager.ShowScoreView(false, null, null, 0, 0f, "", 0f, 0, 0);
        uiManager.ShowWinnerView(false, 0f, 0);
        uiManager.ShowMainMenuSilently();
        showWaitingView(false);
        // Default wheel range; showPlayerControls resets it to minBet..maxBet whenever it shows
        // the controls for a fresh bet.
        playerControls.setMinMax(10, 100, 10);
        showPlayerControls(true);

        // initialize In-App Purchases
        uiManager.UI_shopView.InitializePurchasing();

        // Runs as a coroutine because restoring a saved hand must wait for the deck images to
        // load.
        StartCoroutine(checkForGameStatus());
    }

    void Awake()
    {
        // RequestBanner itself waits 10 seconds before creating the banner.
        StartCoroutine(RequestBanner());
    }
	
	void Update ()
	{
		// Starts another random track when the current one ends, as long as music is switched on.
		if ( there_is_music && !audio.isPlaying )
		{
			playRandomMusic();
		}
        // A changed screen size triggers a full reflow through AdjustScale.
        if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height)
        {
            lastScreenWidth = Screen.width;
            lastScreenHeight = Screen.height;
            StartCoroutine(AdjustScale());
        }
    }

    /// <summary>
    /// Computes the table size from the camera, then takes the banner strip off the top of the
    /// table height.
    /// </summary>
    void setSizes()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        relativeScreenHeight = Camera.main.orthographicSize * 2;
        relativeScreenWidth = (screenWidth / screenHeight) * relativeScreenHeight;
        screenX0 = -relativeScreenWidth / 2;
        screenY0 = -relativeScreenHeight / 2;

        if (isAppPaidFor)
        {
            actualAdShiftW = 0;
            actualAdShiftH = 0;
        }
        else
        {
            // The banner is scaled to the full screen width at the 320:50 ratio, then clamped to
            // 10% of the screen height: on 1080×1920 it is 168.75 px (8.8%) and kept, on 1920×1080
            // it would be 300 px (27.8%), so it is clamped to 108 px high and 691.2 px wide.
            actualAdShiftW = Screen.width;
            actualAdShiftH = (originalAdShiftH / originalAdShiftW) * actualAdShiftW;
            if (0.1 < actualAdShiftH / screenHeight)
            {
                actualAdShiftH = 0.1f*screenHeight;
                actualAdShiftW = (originalAdShiftW / originalAdShiftH) * actualAdShiftH;
            }
        }
        absoluteAdShiftH = actualAdShiftH / screenHeight;
        // The table height loses the banner share while screenY0 keeps the full value, so the
        // table fills the lower part and the strip sits above it; with the 8.8% strip above, an
        // orthographic size of 5 gives about 9.12 units.
        relativeScreenHeight = (1 - absoluteAdShiftH) * Camera.main.orthographicSize * 2;

        gameView.showAdBanner(actualAdShiftH>0);

        // The turn counter sits at the table's top-left corner, just under the banner strip.
        gameView.currentTurn.transform.position = new Vector3(screenX0, screenY0+ relativeScreenHeight, 1);

    }

    /// <summary>
    /// Reflows everything after a resolution change or an ad toggle; the deck label stays hidden
    /// until the animated redraw of the pile has finished.
    /// </summary>
    IEnumerator AdjustScale()
    {
        setSizes();

        // ... resize background 
        myBackground.resizeBackground();

        // ... eventually resize active items
        resizeView();

        // ... redraw deck
        drawDeckLabel(false);
        drawDeck(true);

        while (areItemsAnimating())
        {
            yield return new WaitForSeconds(standardSleepTime);
        }
        drawDeckLabel(true);

        yield return null;
    }

	/// <summary>
	/// Sets up a fixed debug table: random names for seats 1 to 5, fixed budgets, scores and bets,
	/// the Banco at seat 5, and 31 cards dealt from a freshly shuffled pile.
	/// </summary>
	void runDebug()
	{
        gameView.showMultiplayerOpponentInfo(false, string.Empty);
        initPointsTags(NumPlayers);
        initCoinsPiles(NumPlayers);
        initPlayersInfos(NumPlayers);
        initPlayersBudgets(NumPlayers);
        initPlayersHighlights(NumPlayers);

        for (int p = 1; p < NumPlayers; p++ )
		{
            player[p].playerName = randomPlayerName();
            playersInfos[p].updatePlayerInfo(player[p].playerName, true);
        }

		playersBudgets[0].updatePlayerBudget(1000, "$", true);
		playersBudgets[1].updatePlayerBudget(200, "$", true);
		playersBudgets[2].updatePlayerBudget(2500, "$", true);
		playersBudgets[3].updatePlayerBudget(3000, "$", true);
		playersBudgets[4].updatePlayerBudget(100, "$", true);
		playersBudgets[5].updatePlayerBudget(150, "$", true);

		pointTags[0].updatePoints(1, 2);
		pointTags[1].updatePoints(1, 2);
		pointTags[2].updatePoints(8, 0);
		pointTags[3].updatePoints(3.5f, 3.5f);
		pointTags[4].updatePoints(4, 4);
		pointTags[5].updatePoints(6, 0);

		coinsPiles[0].updateCoins(500, 0, 1000, "$");
		coinsPiles[1].updateCoins(20, 0, 100, "$");
		coinsPiles[2].updateCoins(30, 0, 100, "$");
		coinsPiles[3].updateCoins(50, 0, 100, "$");
		coinsPiles[4].updateCoins(75, 0, 100, "$");
		coinsPiles[5].updateCoins(100, 0, 100, "$");

		Banco = 5;

		ShuffleDeck();
		drawDeck(false);
		drawDeckLabel();

		assign_1card_to_player( 0, false );
		assign_1card_to_player( 0, false );
		assign_1card_to_player( 0, false );
		assign_1card_to_player( 0, false );
		assign_1card_to_player( 0, false );
		assign_1card_to_player( 0, false );
		assign_1card_to_player( 0, false );
		assign_1card_to_player( 0, false );

		assign_1card_to_player( 1, false );
		assign_1card_to_player( 1, false );
		assign_1card_to_player( 1, false );

		assign_1card_to_player( 2, false );
		assign_1card_to_player( 2, false );
		assign_1card_to_player( 2, false );
		assign_1card_to_player( 2, false );
		assign_1card_to_player( 2, false );
		assign_1card_to_player( 2, false );

		assign_1card_to_player( 3, false );
		assign_1card_to_player( 3, false );
		assign_1card_to_player( 3, false );
		assign_1card_to_player( 3, false );
		assign_1card_to_player( 3, false );
		assign_1card_to_player( 3, false );

		assign_1card_to_player( 4, false );

		assign_1card_to_player( 5, false );
		assign_1card_to_player( 5, false );
		assign_1card_to_player( 5, false );
		assign_1card_to_player( 5, false );
		assign_1card_to_player( 5, false );
		assign_1card_to_player( 5, false );
		assign_1card_to_player( 5, false );

		HighlightPlayer(1);
		HighlightBanco(Banco);
		showPlayerControls(false);
		uiManager.CloseAllMenuViews();
	}

    public void runUserActionDebug()
    {
    }

    // Setup --------------------------------------------------------------------------------------
    void initAllValues()
	{
		// Seat anchors are computed first because every seat object created later in Start is
		// placed from them; the stats bundle reads its stored values straight away.
		initPlayerLocations();
		myRules = new RulesBundle();
		myRules.initRulesBundle();
		Currencies = new List<string>();
		Currencies.Add("");
		Currencies.Add("€");
		Currencies.Add("c€");
		Currencies.Add("$");
		Currencies.Add("£");
		Currencies.Add("¥");
		Currencies.Add("L");
		Currencies.Add("◊");
		// leggi punteggi e stato deck
		myStats = new StatsBundle(myMultiplayerSupport);
		myStats.initStatsBundle();
        myStats.readStoredValues();
    }

    /// <summary>
    /// Seats run counter-clockwise from the bottom: 0 at bottom centre, 1 and 2 on the right edge
    /// at 28.3% and 71.7% of the height, 3 at top centre, 4 and 5 on the left edge at 71.7% and
    /// 28.3%. Each seat angle turns its local up axis toward the table centre.
    /// </summary>
    void initPlayerLocations()
    {
        float W = relativeScreenWidth;
        float H = relativeScreenHeight;
        float kx = 4.4f;

        playerPos0 = new Vector3[NumPlayers];
        playerPos0[0] = new Vector3(0.5f * W, H * 0.0f, 0);
        playerPos0[1] = new Vector3(1.0f * W, H * 0.28333333f, 0);
        playerPos0[2] = new Vector3(1.0f * W, H * 0.71666664f, 0);
        playerPos0[3] = new Vector3(0.5f * W, 1 * H, 0);
        playerPos0[4] = new Vector3(0.0f * W, H * 0.71666664f, 0);
        playerPos0[5] = new Vector3(0.0f * W, H * 0.28333333f, 0);

        playerScales = new Vector3[NumPlayers];
        playerScales[0] = new Vector3(0.5f, 0.05f, 1);
        playerScales[1] = new Vector3(0.05f, 0.3f, 1);
        playerScales[2] = new Vector3(0.05f, 0.3f, 1);
        playerScales[3] = new Vector3(0.5f, 0.05f, 1);
        playerScales[4] = new Vector3(0.05f, 0.3f, 1);
        playerScales[5] = new Vector3(0.05f, 0.3f, 1);

        playerAngle = new float[NumPlayers];
        playerAngle[0] = 0.0f;
        playerAngle[1] = Mathf.PI / 2;
        playerAngle[2] = Mathf.PI / 2;
        playerAngle[3] = Mathf.PI;
        playerAngle[4] = -Mathf.PI / 2;
        playerAngle[5] = -Mathf.PI / 2;

        // The seat area side is half the table width in portrait and a third of the height in
        // landscape; for example W 5.625 and H 9.12 give edge 2.8125 and playerY about 1.406.
        float edge = W / 2;
        if (W / H > 1)
        {
            edge = H / 3;
        }
        float playerY = edge / 2;
        playerArea = new Rect[NumPlayers];
        playerArea[0] = new Rect(W / 2 - edge / 2, H - playerY, edge, playerY);
        playerArea[1] = new Rect(W - playerY, H / 2 + H / kx - edge / 2, playerY, edge);
        playerArea[2] = new Rect(W - playerY, H / 2 - H / kx - edge / 2, playerY, edge);
        playerArea[3] = new Rect((W / 2 - edge) / 2, 0, edge, playerY);
        playerArea[4] = new Rect(0, H / 2 - H / kx - edge / 2, playerY, edge);
        playerArea[5] = new Rect(0, H / 2 + H / kx - edge / 2, playerY, edge);

        // All six offsets have non-negative y, which LCTransformPoint needs; with playerY 1.406
        // the bet pile sits about 1.90 units in from the edge and the score tag about 1.12.
        playerDeckPos = new Vector2(edge * 0.1f, playerY * 1.4f);
        playerBetPos = new Vector2(0, playerY * 1.35f);
        playerScorePos = new Vector2(0, playerY * 0.8f);
        playerBudgetPos = new Vector2(-edge * 0.6f, playerY * 0.5f);
        playerNamePos = new Vector2(-edge * 0.49f, playerY * 0.7f);
        playerMsgPos = new Vector2(0f, playerY * 1.05f);
    }

    /// <summary>
    /// Each init method creates one prefab instance per seat and stores its position twice:
    /// relativePosition in table units, and the world point, offset by screenX0 and screenY0,
    /// passed to moveTo without animation.
    /// </summary>
    void initPointsTags(int numPlayers)
    {
        pointTags = new pointsTagModel[numPlayers];
        for (int p = 0; p < numPlayers; p++)
        {
            GameObject newInstance = Instantiate(pointTagPrefab);
            pointTags[p] = newInstance.GetComponent<pointsTagModel>();
            pointTags[p].gameObject.SetActive(true);
            // Tags start at zero; UpdateScoreLabelForPlayer fills them during a hand.
            pointTags[p].updatePoints(0, 0);
            Vector2 TagPos = LCTransformPoint(playerScorePos, p);
            pointTags[p].relativePosition = new Vector3(TagPos.x, TagPos.y, 0);
            pointTags[p].moveTo(new Vector3(screenX0 + TagPos.x, screenY0 + TagPos.y, 0), false);
        }
    }

    void initCoinsPiles(int numPlayers)
    {
        coinsPiles = new coinsPileModel[numPlayers];
        for (int p = 0; p < numPlayers; p++)
        {
            GameObject newInstance = Instantiate(coinsPilePrefab);
            coinsPiles[p] = newInstance.GetComponent<coinsPileModel>();
            coinsPiles[p].gameObject.SetActive(true);
            coinsPiles[p].initCoins();
            Vector2 TagPosBet = LCTransformPoint(playerBetPos, p);
            coinsPiles[p].relativePosition = new Vector3(TagPosBet.x, TagPosBet.y, 0);
            coinsPiles[p].moveTo(new Vector3(screenX0 + TagPosBet.x, screenY0 + TagPosBet.y, 0), false);
        }
    }

    void initPlayersInfos(int numPlayers)
    {
        playersInfos = new playerInfoModel[numPlayers];
        for (int p = 0; p < numPlayers; p++)
        {
            GameObject newInstance = Instantiate(playerInfoPrefab);
            playersInfos[p] = newInstance.GetComponent<playerInfoModel>();
            // Name labels start empty and hidden; StartNewGameWithParameters and
            // checkForGameStatus fill and show them.
            playersInfos[p].updatePlayerInfo("", false);
            Vector2 TagPosName = LCTransformPoint(playerNamePos, p);
            playersInfos[p].relativePosition = new Vector3(TagPosName.x, TagPosName.y, 0);
            playersInfos[p].moveTo(new Vector3(screenX0 + TagPosName.x, screenY0 + TagPosName.y, 0), false);
        }
    }

    void initPlayersBudgets(int numPlayers)
    {
        playersBudgets = new playerBudgetModel[numPlayers];
        for (int p = 0; p < numPlayers; p++)
        {
            GameObject newInstance = Instantiate(playerBudgetPrefab);
            playersBudgets[p] = newInstance.GetComponent<playerBudgetModel>();
            playersBudgets[p].updatePlayerBudget(0, "", false);
            Vector2 TagPosBudget = LCTransformPoint(playerBudgetPos, p);
            playersBudgets[p].relativePosition = new Vector3(TagPosBudget.x, TagPosBudget.y, 0);
            playersBudgets[p].moveTo(new Vector3(screenX0 + TagPosBudget.x, screenY0 + TagPosBudget.y, 0), false);
        }
    }

    void initPlayersHighlights(int numPlayers)
    {
        playersHighlights = new playerHighlightModel[numPlayers];
        for (int p = 0; p < numPlayers; p++)
        {
            GameObject newInstance = Instantiate(playerHighlightPrefab);
            playersHighlights[p] = newInstance.GetComponent<playerHighlightModel>();
            Vector2 TagPosHighlight = LCTransformPoint(new Vector2(0, 0), p);
            // Highlights sit at z 1 and are rotated from radians to degrees, so seat 3 at π gets
            // 180° and seats 4 and 5 get -90°.
            playersHighlights[p].relativePosition = new Vector3(TagPosHighlight.x, TagPosHighlight.y, 1);
            playersHighlights[p].moveTo(new Vector3(screenX0 + TagPosHighlight.x, screenY0 + TagPosHighlight.y, 1), false);
            playersHighlights[p].transform.rotation = Quaternion.AngleAxis((playerAngle[p] / Mathf.PI) * 180, Vector3.forward);
        }
    }

    /// <summary>
    /// Recomputes the anchors and offsets of initPlayerLocations from the new table size and moves
    /// the existing seat objects; seat scales and angles do not depend on size, so they are left as
    /// they are.
    /// </summary>
    public void resizeView()
    {
        float W = relativeScreenWidth;
        float H = relativeScreenHeight;
        float kx = 4.4f;

        playerPos0[0] = new Vector3(0.5f * W, H * 0.0f, 0);
        playerPos0[1] = new Vector3(1.0f * W, H * 0.28333333f, 0);
        playerPos0[2] = new Vector3(1.0f * W, H * 0.71666664f, 0);
        playerPos0[3] = new Vector3(0.5f * W, 1 * H, 0);
        playerPos0[4] = new Vector3(0.0f * W, H * 0.71666664f, 0);
        playerPos0[5] = new Vector3(0.0f * W, H * 0.28333333f, 0);

        float edge = W / 2;
        if (W / H > 1)
        {
            edge = H / 3;
        }
        float playerY = edge / 2;
        playerArea = new Rect[NumPlayers];
        playerArea[0] = new Rect(W / 2 - edge / 2, H - playerY, edge, playerY);
        playerArea[1] = new Rect(W - playerY, H / 2 + H / kx - edge / 2, playerY, edge);
        playerArea[2] = new Rect(W - playerY, H / 2 - H / kx - edge / 2, playerY, edge);
        playerArea[3] = new Rect((W / 2 - edge) / 2, 0, edge, playerY);
        playerArea[4] = new Rect(0, H / 2 - H / kx - edge / 2, playerY, edge);
        playerArea[5] = new Rect(0, H / 2 + H / kx - edge / 2, playerY, edge);

        playerDeckPos = new Vector2(edge * 0.1f, playerY * 1.4f);
        playerBetPos = new Vector2(0, playerY * 1.35f);
        playerScorePos = new Vector2(0, playerY * 0.8f);
        playerBudgetPos = new Vector2(-edge * 0.6f, playerY * 0.5f);
        playerNamePos = new Vector2(-edge * 0.49f, playerY * 0.7f);
        playerMsgPos = new Vector2(0f, playerY * 1.05f);

        for (int p = 0; p < NumPlayers; p++)
        {
            Vector2 TagPos = LCTransformPoint(playerScorePos, p);
            pointTags[p].relativePosition = new Vector3(TagPos.x, TagPos.y, 0);
            pointTags[p].moveTo(new Vector3(screenX0 + TagPos.x, screenY0 + TagPos.y, 0), false);
        }
        for (int p = 0; p < NumPlayers; p++)
        {
            Vector2 TagPosBet = LCTransformPoint(playerBetPos, p);
            coinsPiles[p].relativePosition = new Vector3(TagPosBet.x, TagPosBet.y, 0);
            coinsPiles[p].moveTo(new Vector3(screenX0 + TagPosBet.x, screenY0 + TagPosBet.y, 0), false);
        }
        for (int p = 0; p < NumPlayers; p++)
        {
            Vector2 TagPosName = LCTransformPoint(playerNamePos, p);
            playersInfos[p].relativePosition = new Vector3(TagPosName.x, TagPosName.y, 0);
            playersInfos[p].moveTo(new Vector3(screenX0 + TagPosName.x, screenY0 + TagPosName.y, 0), false);
        }
        for (int p = 0; p < NumPlayers; p++)
        {
            Vector2 TagPosBudget = LCTransformPoint(playerBudgetPos, p);
            playersBudgets[p].relativePosition = new Vector3(TagPosBudget.x, TagPosBudget.y, 0);
            playersBudgets[p].moveTo(new Vector3(screenX0 + TagPosBudget.x, screenY0 + TagPosBudget.y, 0), false);
        }
        for (int p = 0; p < NumPlayers; p++)
        {
            Vector2 TagPosHighlight = LCTransformPoint(new Vector2(0, 0), p);
            playersHighlights[p].relativePosition = new Vector3(TagPosHighlight.x, TagPosHighlight.y, 1);
            playersHighlights[p].moveTo(new Vector3(screenX0 + TagPosHighlight.x, screenY0 + TagPosHighlight.y, 1), false);
            playersHighlights[p].transform.rotation = Quaternion.AngleAxis((playerAngle[p] / Mathf.PI) * 180, Vector3.forward);
        }
    }

    public void playDefaultSound()
    {
        if (there_is_sound)
        {
            audio.PlayOneShot(sound_select, soundVolume);
        }
    }

    /// <summary>
    /// Maps a key to a clip; any key other than win, lose, done or trash plays nothing.
    /// </summary>
    public void playSound(string soundKey)
	{
		if ( there_is_sound )
		{
			if ( soundKey == "win" )
				audio.PlayOneShot(sound_win, soundVolume );
			else if ( soundKey == "lose" )
				audio.PlayOneShot(sound_lose, soundVolume );
			else if ( soundKey == "done" )
                audio.PlayOneShot(sound_done, soundVolume);
            else if (soundKey == "trash")
                audio.PlayOneShot(sound_trash, soundVolume);
        }
	}

	void playMusic(int indexSong)
	{
        if (there_is_music)
        {
            // The one AudioSource carries both the music clip and the one-shot sounds.
            audio.clip = myMusic[indexSong] as AudioClip;
            audio.Play();
        }
    }

	void playRandomMusic()
	{
        if (there_is_music)
        {
            audio.clip = myMusic[UnityEngine.Random.Range(0, myMusic.Length - 1)] as AudioClip;
            audio.Play();
        }
    }

    /// <summary>
    /// A negative songIndex picks a random track; turning music off stops the clip playing on the
    /// shared AudioSource.
    /// </summary>
    public void SwitchMusic(bool doOn, int songIndex = -1)
	{
		there_is_music = doOn;
		if (doOn)
		{
            if (songIndex >= 0)
            {
                playMusic(songIndex);
            }
            else
            {
                playRandomMusic();
            }
        }
		else
		{
			audio.Stop();
		}
	}

	/// <summary>
	/// Sets the shared AudioSource volume; one-shot sounds are additionally scaled by soundVolume
	/// at each PlayOneShot call.
	/// </summary>
	public void SetMusicVolume(float newVolume)
	{
		musicVolume = newVolume;
		audio.volume = this.musicVolume;
	}

	public void SwitchSounds(bool doOn)
	{
		there_is_sound = doOn;
	}

	public void SetSoundVolume(float newVolume)
	{
		soundVolume = newVolume;
	}

	/// <summary>
	/// Storing the index is enough for drawAllCards, which reloads the deck images for it and
	/// redraws every card.
	/// </summary>
	public void setDeckIndex(int deckIndex)
	{
		this.settings_deck_index = deckIndex;
        StartCoroutine(drawAllCards());
    }

	public void refreshBackground(int backgroundIndex)
	{
		this.settings_background_index = backgroundIndex;
        // The sprite is loaded by a resource name built from the background index.
        myBackground.spriteRenderer.sprite = Resources.Load<Sprite>("backgrounds/background" + settings_background_index);
        myBackground.resizeBackground();
    }

    public void showWaitingView( bool doShow )
	{
        gameView.showWaitingView(doShow);
    }

    /// <summary>
    /// Keys missing from PlayerPrefs read as 0 or empty, except LanguageCode and there_is_music,
    /// which keep their current values when absent; a negative game type is raised to 0.
    /// </summary>
    void readGameSettings()
    {
        if (PlayerPrefs.HasKey("LanguageCode")) uiManager.sysLanguageCode = PlayerPrefs.GetString("LanguageCode");
        myRules.game_type_index = PlayerPrefs.GetInt("game_type_index");
        if (myRules.game_type_index < 0) myRules.game_type_index = 0;
        myRules.DifficultyLevelStore = PlayerPrefs.GetInt("DifficultyLevelStore");
        this.settings_background_index = PlayerPrefs.GetInt("settings_background_index");
        this.settings_deck_index = PlayerPrefs.GetInt("settings_deck_index");
        there_is_sound = (PlayerPrefs.GetInt("there_is_sound") == 0) ? false : true;
        if (PlayerPrefs.HasKey("there_is_music")) there_is_music = (PlayerPrefs.GetInt("there_is_music") == 0) ? false : true;
        this.musicVolume = PlayerPrefs.GetFloat("musicVolume");
        this.soundVolume = PlayerPrefs.GetFloat("soundVolume");
    }

    /// <summary>
    /// Writes the same keys readGameSettings reads; the presence of game_type_index is what
    /// checkForGameSettings takes as saved settings.
    /// </summary>
    public void saveGameSettings()
    {
        PlayerPrefs.SetString("LanguageCode", uiManager.sysLanguageCode);
        PlayerPrefs.SetInt("game_type_index", myRules.game_type_index);
        PlayerPrefs.SetInt("DifficultyLevelStore", myRules.DifficultyLevelStore);
        PlayerPrefs.SetInt("settings_background_index", this.settings_background_index);
        PlayerPrefs.SetInt("settings_deck_index", this.settings_deck_index);
        PlayerPrefs.SetInt("there_is_sound", (there_is_sound) ? 1 : 0);
        PlayerPrefs.SetInt("there_is_music", (there_is_music) ? 1 : 0);
        PlayerPrefs.SetFloat("musicVolume", this.musicVolume);
        PlayerPrefs.SetFloat("soundVolume", this.soundVolume);
    }

    void deleteGameSettings()
    {
    }

    void checkForGameSettings()
    {
        // First run gets the system language and background 0; otherwise the stored settings are
        // applied, a stored deck that is no longer available falls back to deck 0, cards are
        // reloaded and music restarts at track 0 if it was on.
        bool thereIsSavedData = PlayerPrefs.HasKey("game_type_index");
        if (!thereIsSavedData)
        {
            uiManager.initSystemLanguageCode();
            refreshBackground(0);
        }
        else
        {
            readGameSettings();
            uiManager.setSystemLanguageTo(uiManager.sysLanguageCode);
            refreshBackground(settings_background_index);
            if (!deckHandler.isDeckAvailable(settings_deck_index))
            {
                settings_deck_index = 0;
            }
            StartCoroutine(drawAllCards());
            SetMusicVolume(musicVolume);
            SwitchMusic(there_is_music, 0);
        }
    }

    /// <summary>
    /// Restores a hand saved by saveGameStatus under the same keys; it needs the deck, player and
    /// PointerPlayers arrays to exist, and reads each seat's hand only up to the num_cards_in_hand
    /// value read just before it.
    /// </summary>
    void readGameStatus()
    {
        int i;
        for (i = 0; i < 40; i++)
        {
            deck[i].played = (PlayerPrefs.GetInt("deck_" + i + "_played") == 1) ? true : false;
            deck[i].dorso = (PlayerPrefs.GetInt("deck_" + i + "_dorso") == 1) ? true : false;
            deck[i].stillHidden = (PlayerPrefs.GetInt("deck_" + i + "_stillHidden") == 1) ? true : false;
            deck_pointer[i] = PlayerPrefs.GetInt("deck_pointer_" + i);
            unknowns[i] = PlayerPrefs.GetInt("unknowns_" + i);
        }
        top_index = PlayerPrefs.GetInt("top_index");
        num_unknowns = PlayerPrefs.GetInt("num_unknowns");
        for (i = 0; i < NumPlayers; i++)
        {
            player[i].playerName = PlayerPrefs.GetString("player" + i + "_playerName");
            player[i].type = (PlayerModel.playerType)PlayerPrefs.GetInt("player" + i + "_type");
            player[i].status = (PlayerModel.playerStatus)PlayerPrefs.GetInt("player" + i + "_status");
            player[i].ai_index = (PlayerModel.aiIndex)PlayerPrefs.GetInt("player" + i + "_ai_index");
            player[i].bet = PlayerPrefs.GetFloat("player" + i + "_bet");
            player[i].budget = PlayerPrefs.GetFloat("player" + i + "_budget");
            player[i].current_score_total = PlayerPrefs.GetFloat("player" + i + "_current_score_total");
            player[i].current_score_visible = PlayerPrefs.GetFloat("player" + i + "_current_score_visible");
            player[i].Ha7mezzoReale = (PlayerPrefs.GetInt("player" + i + "_Ha7mezzoReale") == 1) ? true : false;
            player[i].num_cards_in_hand = PlayerPrefs.GetInt("player" + i + "_num_cards_in_hand");
            for (int j = 0; j < player[i].num_cards_in_hand; j++)
            {
                player[i].hand[j].index_to_deck = PlayerPrefs.GetInt("player" + i + "_hand_" + j + "_index");
                player[i].hand[j].visible = (PlayerPrefs.GetInt("player" + i + "_hand_" + j + "_visible") == 1) ? true : false;
            }
        }
        NumSittingPlayers = PlayerPrefs.GetInt("NumSittingPlayers");
        for (i = 0; i < NumSittingPlayers; i++)
        {
            PointerPlayers[i] = PlayerPrefs.GetInt("PointerPlayers_" + i);
        }
        ActivePlayer = PlayerPrefs.GetInt("ActivePlayer");
        Banco = PlayerPrefs.GetInt("Banco");
        numHands = PlayerPrefs.GetInt("numHands");

        startingBudget = PlayerPrefs.GetFloat("startingBudget");
        maxBet = PlayerPrefs.GetFloat("maxBet");
        minBet = PlayerPrefs.GetFloat("minBet");

        Mano = PlayerPrefs.GetInt("Mano");
		ThereIsMatta = PlayerPrefs.GetInt("ThereIsMatta");
		WhoHas7mezzoRealeFirst = PlayerPrefs.GetInt("WhoHas7mezzoRealeFirst");
    }

    /// <summary>
    /// Called at the start of every ReleaseGameStatus, so the stored state is the one at the
    /// beginning of the current turn; booleans are stored as 1 or 0.
    /// </summary>
    void saveGameStatus()
    {
        int i;
        for (i = 0; i < 40; i++)
        {
            PlayerPrefs.SetInt("deck_" + i + "_played", (deck[i].played) ? 1 : 0);
            PlayerPrefs.SetInt("deck_" + i + "_dorso", (deck[i].dorso) ? 1 : 0);
            PlayerPrefs.SetInt("deck_" + i + "_stillHidden", (deck[i].stillHidden) ? 1 : 0);
            PlayerPrefs.SetInt("deck_pointer_" + i, deck_pointer[i]);
            PlayerPrefs.SetInt("unknowns_" + i, unknowns[i]);
        }
        PlayerPrefs.SetInt("top_index", top_index);
        PlayerPrefs.SetInt("num_unknowns", num_unknowns);
        for (i = 0; i < NumPlayers; i++)
        {
            PlayerPrefs.SetString("player" + i + "_playerName", player[i].playerName);
            PlayerPrefs.SetInt("player" + i + "_type", (int)player[i].type);
            PlayerPrefs.SetInt("player" + i + "_status", (int)player[i].status);
            PlayerPrefs.SetInt("player" + i + "_ai_index", (int)player[i].ai_index);
            PlayerPrefs.SetFloat("player" + i + "_bet", player[i].bet);
            PlayerPrefs.SetFloat("player" + i + "_budget", player[i].budget);
            PlayerPrefs.SetFloat("player" + i + "_current_score_total", player[i].current_score_total);
            PlayerPrefs.SetFloat("player" + i + "_current_score_visible", player[i].current_score_visible);
            PlayerPrefs.SetInt("player" + i + "_Ha7mezzoReale", (player[i].Ha7mezzoReale) ? 1 : 0);
            PlayerPrefs.SetInt("player" + i + "_num_cards_in_hand", player[i].num_cards_in_hand);
            for (int j = 0; j < player[i].num_cards_in_hand; j++)
            {
                PlayerPrefs.SetInt("player" + i + "_hand_" + j + "_index", player[i].hand[j].index_to_deck);
                PlayerPrefs.SetInt("player" + i + "_hand_" + j + "_visible", (player[i].hand[j].visible) ? 1 : 0);
            }
        }
        PlayerPrefs.SetInt("NumSittingPlayers", NumSittingPlayers);
        for (i = 0; i < NumSittingPlayers; i++)
        {
            PlayerPrefs.SetInt("PointerPlayers_" + i, PointerPlayers[i]);
        }
        PlayerPrefs.SetInt("ActivePlayer", ActivePlayer);
        PlayerPrefs.SetInt("Banco", Banco);
        PlayerPrefs.SetInt("numHands", numHands);

        PlayerPrefs.SetFloat("startingBudget", startingBudget);
        PlayerPrefs.SetFloat("maxBet", maxBet);
        PlayerPrefs.SetFloat("minBet", minBet);

        PlayerPrefs.SetInt("Mano", Mano);
		PlayerPrefs.SetInt("ThereIsMatta", ThereIsMatta);
		PlayerPrefs.SetInt("WhoHas7mezzoRealeFirst", WhoHas7mezzoRealeFirst);
    }

    /// <summary>
    /// Removes the saved hand so the next checkForGameStatus finds no ActivePlayer key; hand keys
    /// are removed up to each seat's current card count.
    /// </summary>
    void deleteGameStatus()
    {
        int i = 0;
        int j = 0;
        for (i = 0; i < 40; i++)
        {
            PlayerPrefs.DeleteKey("deck_" + i + "_played");
            PlayerPrefs.DeleteKey("deck_" + i + "_dorso");
            PlayerPrefs.DeleteKey("deck_pointer_" + i);
            PlayerPrefs.DeleteKey("unknowns_" + i);
        }
        PlayerPrefs.DeleteKey("top_index");
        PlayerPrefs.DeleteKey("num_unknowns");
        for (i = 0; i < NumPlayers; i++)
        {
            PlayerPrefs.DeleteKey("player" + i + "_playerName");
            PlayerPrefs.DeleteKey("player" + i + "_type");
            PlayerPrefs.DeleteKey("player" + i + "_status");
            PlayerPrefs.DeleteKey("player" + i + "_ai_index");
            PlayerPrefs.DeleteKey("player" + i + "_bet");
            PlayerPrefs.DeleteKey("player" + i + "_budget");
            PlayerPrefs.DeleteKey("player" + i + "_current_score_total");
            PlayerPrefs.DeleteKey("player" + i + "_current_score_visible");
            PlayerPrefs.DeleteKey("player" + i + "_Ha7mezzoReale");
            PlayerPrefs.DeleteKey("player" + i + "_num_cards_in_hand");
            for (j = 0; j < player[i].num_cards_in_hand; j++)
            {
                PlayerPrefs.DeleteKey("player" + i + "_hand_" + j + "_index");
                PlayerPrefs.DeleteKey("player" + i + "_hand_" + j + "_visible");
            }
        }
        PlayerPrefs.DeleteKey("NumSittingPlayers");
        for (i = 0; i < NumPlayers; i++)
        {
            PlayerPrefs.DeleteKey("PointerPlayers_" + i);
        }
        PlayerPrefs.DeleteKey("ActivePlayer");
        PlayerPrefs.DeleteKey("Banco");
        PlayerPrefs.DeleteKey("numHands");
        PlayerPrefs.DeleteKey("startingBudget");
        PlayerPrefs.DeleteKey("maxBet");
        PlayerPrefs.DeleteKey("minBet");
        PlayerPrefs.DeleteKey("Mano");
		PlayerPrefs.DeleteKey("ThereIsMatta");
		PlayerPrefs.DeleteKey("WhoHas7mezzoRealeFirst");
    }

    /// <summary>
    /// The ActivePlayer key marks a saved hand. When it exists, the hand is restored, deck images
    /// are awaited through deckLoading, seat labels are rebuilt and ReleaseGameStatus is started,
    /// which then waits because PutGameOnHold stays set until HoldCurrentGame(false) is called.
    /// </summary>
    IEnumerator checkForGameStatus()
    {
        resetView();
        PutGameOnHold = true;
        int i = 0;
        bool thereIsSavedData = PlayerPrefs.HasKey("ActivePlayer");
        if (!thereIsSavedData)
        {
        }
        else
        {
            readGameStatus();
            deckLoading = true;
            // deckLoading is set before the coroutine starts so the wait below cannot pass before
            // drawAllCards begins.
            StartCoroutine(drawAllCards());
            while (deckLoading)
            {
                yield return new WaitForSeconds(standardSleepTime);
            }
            Apparecchia();
            HighlightBanco(Banco);
            for (i = 0; i < NumPlayers; i++)
            {
                if (player[i].status == PlayerModel.playerStatus.playerStatusSitting)
                {
                    playersInfos[i].updatePlayerInfo(player[i].playerName, true);
                    // The budget label is shown only for a positive budget.
                    playersBudgets[i].updatePlayerBudget(player[i].budget, this.Currencies[CurrencyIndex], player[i].budget>0);
                    if (player[i].bet > 0)
                    {
                        coinsPiles[i].updateCoins(player[i].bet, minBet, maxBet, this.Currencies[CurrencyIndex]);
                    }
                    UpdateScoreLabelForPlayer(i);
                }
            }
            StartCoroutine(ReleaseGameStatus());
        }
        uiManager.ShowMainMenuSilently();
    }

    /// <summary>
    /// ActivePlayer is -1 outside a game and after closeGame, so this is true only while a game is
    /// running or has been restored.
    /// </summary>
    public bool showContinueButton()
    {
        return (ActivePlayer != -1);
    }

    // Callbacks --------------------> USER INTERACTIONS <--------------------------------------
    void tapCardDown(GameObject g)
    {
    }

    void dragCard(GameObject g)
    {
    }

    void tapCardUp(GameObject g)
    {
    }

    bool canDragCard(int cardIndex)
    {
		return false;
    }

    void tapTable(GameObject g)
    {
    }


    /// <summary>
    /// The controls always act for seat 0. Before seat 0 has bet, the wheel is reset to
    /// minBet..maxBet and shown unless seat 0 is the Banco; once a bet exists it is locked instead.
    /// </summary>
    void showPlayerControls(bool doShow)
    {
        playerControls.gameObject.SetActive(doShow);

        if (doShow)
        {
            if (player[0].bet<=0)
            {
                playerControls.setMinMax(minBet, maxBet, minBet);
                playerControls.resetBet();
                if (Banco != 0)
                {
                    playerControls.showMe();
                }
            }
            else
            {
                playerControls.lockBet();
            }
        }
    }

    /// <summary>
    /// Places the turn highlight as fractions: the anchor x over the table width and the anchor y
    /// over the full camera height, so seat 1 gets x 1.0; a negative index shrinks the highlight to
    /// zero and disables it.
    /// </summary>
    void HighlightPlayer(int indexPlayer)
    {
        if (indexPlayer >= 0)
        {
            modeHighlightObject.transform.position = new Vector3(
                playerPos0[indexPlayer].x / (2 * Mathf.Abs(screenX0)),
                playerPos0[indexPlayer].y / (2 * Mathf.Abs(screenY0)),
                playerPos0[indexPlayer].z
                );
            modeHighlightObject.transform.localScale = new Vector3(playerScales[indexPlayer].x, playerScales[indexPlayer].y, playerScales[indexPlayer].z);
            modeHighlightObject.enabled = true;
        }
        else
        {
            modeHighlightObject.transform.position = new Vector3(0, 0, 0);
            modeHighlightObject.transform.localScale = new Vector3(0, 0, 0);
            modeHighlightObject.enabled = false;
        }
    }

    void HighlightBanco(int indexPlayer)
    {
        // The marker's GameObject stays active; only its component is enabled or disabled below.
        bancoHighlightObject.gameObject.SetActive(true);
        if (indexPlayer >= 0)
        {
            bancoHighlightObject.transform.position = new Vector3(
                playerPos0[indexPlayer].x / (2 * Mathf.Abs(screenX0)),
                playerPos0[indexPlayer].y / (2 * Mathf.Abs(screenY0)),
                playerPos0[indexPlayer].z
                );
            bancoHighlightObject.transform.localScale = new Vector3(playerScales[indexPlayer].x, playerScales[indexPlayer].y,
                    playerScales[indexPlayer].z);
            bancoHighlightObject.enabled = true;
        }
        else
        {
            bancoHighlightObject.transform.position = new Vector3(0, 0, 0);
            bancoHighlightObject.transform.localScale = new Vector3(0, 0, 0);
            bancoHighlightObject.enabled = false;
        }
    }

    void showPlayerGameMessage(playerActionType msgID, int indexPlayer = -1, string customMsg = "")
    {
        // A negative index places the message at the table centre, which is what LCTransformPoint
        // returns for -1.
        Vector2 posMsg = LCTransformPoint(playerMsgPos, indexPlayer);
        Vector3 win_pos = new Vector3(screenX0 + posMsg.x, screenY0 + posMsg.y, 0);
        // ROUND messages show the hand number as Mano + 1; every other type passes no text.
        if (msgID == playerActionType.ROUND)
            StartCoroutine(gameView.showPlayerGameMessage(msgID, win_pos, string.Empty + (Mano + 1)));
        else  
            StartCoroutine(gameView.showPlayerGameMessage(msgID, win_pos, string.Empty));

        if (there_is_sound)
        {
            switch (msgID)
            {
                case playerActionType.STA:
                        audio.PlayOneShot(sound_sta, soundVolume);
                    break;
                case playerActionType.CARD:
                        audio.PlayOneShot(sound_carta, soundVolume);
                    break;
                case playerActionType.SBALLA:
                        audio.PlayOneShot(sound_sballa, soundVolume);
                    break;
                case playerActionType.has7MEZZO:
                        audio.PlayOneShot(sound_7mezzo, soundVolume);
                    break;
                case playerActionType.has7MEZZOR:
                        audio.PlayOneShot(sound_7mezzo, soundVolume);
                    break;
                case playerActionType.X2:
                    break;
                case playerActionType.LAST_ROUND_CALLED:
                    break;
                case playerActionType.LAST_ROUND:
                    break;
                case playerActionType.ROUND:
                    break;
                case playerActionType.SHUFFLE:
                        audio.PlayOneShot(sound_shuffle, soundVolume);
                    break;
                case playerActionType.REGISTER:
                        audio.PlayOneShot(sound_register, soundVolume);
                    break;
                case playerActionType.PAYIN:
                        audio.PlayOneShot(sound_register, soundVolume);
                    break;
                case playerActionType.PAYOUT:
                        audio.PlayOneShot(sound_trash, soundVolume);
                    break;
				default:
					break;
            }
        }

    }

    /// <summary>
    /// Six name lists keyed 0 to 5; some names appear in more than one list, so two seats can end
    /// up with the same name.
    /// </summary>
    void initPlayerNames()
    {
        playerNames = new Dictionary<int, List<string>>();
        playerNames.Add(0, new List<string> {
            "Il Lungo",
            "Il Corto",
            "Il Pacioccone",
            "Brontolo",
            "Dotto",
            "Pisolo",
            "Giovannona",
            "Pierino",
            "Ubalda",
            "La Volpe",
            "Pinocchio",
                    "Il Gatto",
                    "La Nonna",
                    "Lo Zio Prete",
                    "Il Nonno",
                    "Il Babbo",
                    "Pierino",
                    "Luigino",
                    "Il Vicino",
                    "La Portinaia",
                    "La Luisa"
        });
        playerNames.Add(1, new List<string> {
            "Sempronio",
            "Caio",
            "Tizio",
            "Antonio",
            "Cesare",
            "Cleopatra",
            "Beatrice",
            "Virgilio",
            "Dante",
            "Il Cattivo",
            "Il Brutto",
            "Il Buono"
        });
        playerNames.Add(2, new List<string> {
            "Dante",
            "Petrarca",
            "Boccaccio",
            "Nab",
            "Cyrus",
            "Pencroff",
            "Sassaroli",
            "CippaLippa",
            "Melandri",
            "Malafemmena",
            "Toto'",
            "Peppino"
        });
        playerNames.Add(3, new List<string> {
            "SittingBull",
            "CrazyHorse",
            "Geronimo",
            "Baldassarre",
            "Gasparre",
            "Melchiorre",
            "Aramis",
            "Portos",
            "Athos",
            "Clusoe",
            "ScherlockHolmes",
            "Derrik",
            "Leonardo",
            "Michelangelo",
            "Raffaello"
        });
        playerNames.Add(4, new List<string> {
            "Emerson",
            "Lake",
            "Palmer",
            "Sandokan",
            "Yanez",
            "Marianna",
            "Menelao",
            "Elena",
            "Paride",
            "Aramis",
            "Portos",
            "Athos"
        });
        playerNames.Add(5, new List<string> {
            "Martin",
            "Nathan",
            "Dylan",
            "Merry",
            "Sam",
            "Pippin",
            "Legolas",
            "Aragorn",
            "Gimli",
            "Socrate",
            "Platone",
            "Aristotele",
            "HAL9000",
            "C64",
            "MAC"
        });
    }

	string randomPlayerName(int withAIType = -1 )
	{
		// Without a list key, a list is chosen at random first; the calls in this class pass no
		// key.
		if ( withAIType < 0 )
		{
			withAIType = UnityEngine.Random.Range(0, playerNames.Count - 1);
		}
		var playerNamesList = playerNames[withAIType];
		return playerNamesList[UnityEngine.Random.Range(0, playerNamesList.Count - 1)];
	}

// ShowScoreLabel --------------------------------------------------------------------------
    void UpdateScoreLabelForPlayer(int indexPlayer)
    {
        // Both totals are recomputed first, so the tag always reflects the current hand.
        this.calculateScoreTotalForPlayer(indexPlayer);
        this.calculateScoreVisiblePlayer(indexPlayer);
        float showScore = 0;
        float showVisible = 0;
        // The Banco's visible part shows as 0, every other seat shows its face-up sum.
        if (indexPlayer == Banco)
        {
            showVisible = 0;
        }
        else
        {
            if (player[indexPlayer].current_score_visible == 0)
            {
                showVisible = 0;
            }
            else
            {
                showVisible = player[indexPlayer].current_score_visible;
            }
        }
        // The full total, covered card included, is shown only for the Owner seat and for the
        // Banco; -1 goes to the tag for every other seat.
        if (IsThisPlayerTheOwner(indexPlayer) || indexPlayer==Banco)
        {
            showScore = player[indexPlayer].current_score_total;
        }
        else
        {
            showScore = -1;
        }
        pointTags[indexPlayer].updatePoints(showScore, showVisible);
    }

    // Deck ----------------------------------------------------------------------------------
    void initDeck()
    {
        // Creates the 40 card objects once and fixes card id i to deck[i]. Pile order, stacking
        // order and the unknowns list all start as the identity, and top_index 39 marks a full
        // pile.
        deck = new CardModel[40];
        cards_sorting = new int[40];
        for (int i = 0; i < 40; i++)
        {
            GameObject newInstance = Instantiate(cardPrefab);
            deck[i] = newInstance.GetComponent<CardModel>();
            deck[i].cardIndex = i;
            deck[i].ToggleFace(false, deckHandler);
            deck[i].resizeCard();
            deck[i].played = false;
            deck[i].OnTapDown += tapCardDown;
            deck[i].OnDrag += dragCard;
            deck[i].OnTapUp += tapCardUp;
            // The initial stacking order matches the cards_sorting identity, which
            // bringCardToFront and sendCardToBack rely on.
            deck[i].spriteRenderer.sortingOrder = i;
            cards_sorting[i] = i;
        }
        deck_pointer = new int[40];
        unknowns = new int[40];
        for (int i = 0; i < 40; i++)
        {
            deck_pointer[i] = i;
            unknowns[i] = i;
        }
        top_index = 39;
    }

    /// <summary>
    /// Turns every card face down and restores identity order for pile, stacking and unknowns; it
    /// does not touch top_index or num_unknowns, which ShuffleDeck sets afterwards.
    /// </summary>
    void resetDeck()
    {
        for (int i = 0; i < 40; i++)
        {
            deck[i].cardIndex = i;
            deck[i].ToggleFace(false, deckHandler);
            deck[i].stillHidden = false;
            deck[i].played = false;
            deck[i].spriteRenderer.sortingOrder = i;
            cards_sorting[i] = i;
            deck_pointer[i] = i;
            unknowns[i] = i;
        }
    }

    void ShuffleDeck()
    {
        // The shuffle message is shown at the Banco's seat, or at the table centre while Banco is
        // -1.
        showPlayerGameMessage(playerActionType.SHUFFLE, Banco, string.Empty);
        // numero di scambi di carte nel mazzo
        int n;
        int j, t;
        resetDeck();
        // Fisher–Yates over deck_pointer: for each n from 39 down to 1, position n is swapped with
        // a random position from 0 to n; Range with int bounds excludes its upper bound, hence n +
        // 1.
        n = deck_pointer.Length;
        while (n > 1)
        {
            n--;
            j = UnityEngine.Random.Range(0, n + 1);
            t = deck_pointer[j];
            deck_pointer[j] = deck_pointer[n];
            deck_pointer[n] = t;
        }
        // After a shuffle every card is unknown and unplayed and the pile is full again.
        num_unknowns = deck_pointer.Length;
        for (int i = 0; i < num_unknowns; i++)
        {
            unknowns[i] = i;
            deck[i].played = false;
        }
        top_index = 39;
    }

    /// <summary>
    /// Returns a pile position, not a card id; callers look it up in deck_pointer. Each call lowers
    /// top_index, and at -1 the pile is empty.
    /// </summary>
    int pickDeckTopCard()
    {
        int thisCard = top_index;
        top_index--;
        return thisCard;
    }

    /// <summary>
    /// Removes the first entry equal to this_index by shifting later entries left one place; when
    /// nothing matches, the list stays unchanged.
    /// </summary>
    void remove_from_unknowns_pointer(int this_index)
    {
        for (int j = 0; j < num_unknowns; j++)
        {
            if (unknowns[j] == this_index)
            {
                for (int k = j; k < num_unknowns - 1; k++)
                {
                    unknowns[k] = unknowns[k + 1];
                }
                num_unknowns--;
                break;
            }
        }
    }

    /// <summary>
    /// Lays out pile positions 0..top_index at the Banco's deck spot, each brought to front in
    /// turn, so the top card ends frontmost; dealt cards are not touched.
    /// </summary>
    void drawDeck(bool doAnimate = false)
    {
        for (int i = 0; i <= top_index; i++)
        {
            placeCardOnDeck(deck_pointer[i], i, Banco, doAnimate);
        }
    }

    /// <summary>
    /// Places positions 0 through n, which is n + 1 cards, at indexPlayer's deck spot, each sent to
    /// the back so returned cards slide under the pile; after the animations it redraws the whole
    /// pile.
    /// </summary>
    IEnumerator DrawNCardsInDeck(int n, int indexPlayer, bool doAnimate)
    {
        for (int i = 0; i <= n; i++)
        {
            placeCardOnDeck(deck_pointer[i], i, indexPlayer, doAnimate, false);
        }
        while (areItemsAnimating())
        {
            yield return new WaitForSeconds(standardLongSleepTime);
        }
        drawDeck();
    }

    void drawDeckLabel(bool doShow = false)
    {
    }

    /// <summary>
    /// Rotates a seat-local offset counter-clockwise by the seat angle and adds the seat anchor.
    /// For seat 1 at π/2 the offset (0, d) becomes (-d, 0), so a point d above the right-edge
    /// anchor moves d to its left, toward the centre.
    /// </summary>
    Vector2 LCTransformPoint(Vector2 original, int indexPlayer)
    {
        if (indexPlayer >= 0)
        {
            float auxModule = Mathf.Sqrt(original.x * original.x + original.y * original.y);
            float shiftx = 0;
            float shifty = 0;
            if (auxModule > 0)
            {
                // The angle comes from Asin of x over the length, which matches the true angle
                // only for non-negative y; the seat offsets in this class all satisfy that.
                float turnedSin = Mathf.Sin(Mathf.Asin(original.x / auxModule) - playerAngle[indexPlayer]);
                float turnedCos = Mathf.Cos(Mathf.Asin(original.x / auxModule) - playerAngle[indexPlayer]);
                shiftx = auxModule * turnedSin;
                shifty = auxModule * turnedCos;
            }
            return new Vector2(playerPos0[indexPlayer].x + shiftx, playerPos0[indexPlayer].y + shifty);
        }
        else
        {
            // A negative seat index maps to the table centre.
            return new Vector2(relativeScreenWidth / 2, relativeScreenHeight / 2);
        }
    }

    /// <summary>
    /// Moves the card to slot 39 and shifts the cards above its old slot down by one. For example,
    /// if card 7 is in slot 10, slots 10 to 38 take their upper neighbours, slot 39 becomes 7, and
    /// only sortingOrders 10 to 39 are rewritten.
    /// </summary>
    void bringCardToFront(int cardIndex)
    {
        int oldSlot = -1;
        for (int slot = 39; slot >= 0; slot--)
        {
            if (cards_sorting[slot] == cardIndex)
            {
                oldSlot = slot;
                break;
            }
        }

        // If the card were missing, oldSlot would stay -1 and index the array out of range; the
        // permutation kept in cards_sorting guarantees that every card id 0 to 39 is found.
        for (int slot = oldSlot; slot < 39; slot++)
        {
            cards_sorting[slot] = cards_sorting[slot + 1];
        }
        cards_sorting[39] = cardIndex;

        for (int i = oldSlot; i < 40; i++)
        {
            deck[cards_sorting[i]].spriteRenderer.sortingOrder = i;
        }

    }

    /// <summary>
    /// Mirror of bringCardToFront: moves the card to slot 0, shifts the cards below its old slot up
    /// by one, and rewrites sortingOrders 0 through the old slot.
    /// </summary>
    void sendCardToBack(int cardIndex)
    {
        int oldSlot = -1;
        for (int slot = 39; slot >= 0; slot--)
        {
            if (cards_sorting[slot] == cardIndex)
            {
                oldSlot = slot;
                break;
            }
        }

        for (int slot = oldSlot; slot > 0; slot--)
        {
            cards_sorting[slot] = cards_sorting[slot - 1];
        }
        cards_sorting[0] = cardIndex;

        for (int i = 0; i <= oldSlot; i++)
        {
            deck[cards_sorting[i]].spriteRenderer.sortingOrder = i;
        }

    }

    /// <summary>
    /// Registering with the animation stack before moveTo lets waiting coroutines see the move in
    /// flight; the coordinates are table-relative and become world coordinates by adding screenX0
    /// and screenY0.
    /// </summary>
    void placeCard(int cardIndex, float x_CardBottomLeftCorner_wrtScreenBottomLeft,
                                  float y_CardBottomLeftCorner_wrtScreenBottomLeft,
                                    bool doAnimate = false, bool doTilt = false)
    {
        if (doAnimate)
        {
            AddObjectToAnimationStack(deck[cardIndex].gameObject, animatedObjectType.Card);
        }
        deck[cardIndex].TiltCard(doTilt);
        deck[cardIndex].relativePosition = new Vector3(x_CardBottomLeftCorner_wrtScreenBottomLeft,
                                                       y_CardBottomLeftCorner_wrtScreenBottomLeft, 0);
        deck[cardIndex].moveTo(new Vector3(screenX0 + x_CardBottomLeftCorner_wrtScreenBottomLeft,
                                           screenY0 + y_CardBottomLeftCorner_wrtScreenBottomLeft, 0),
                               doAnimate);
    }

    /// <summary>
    /// Resets the card to a face-down deck state and stacks it with a diagonal step of 0.9 per pile
    /// position, so position 2 is shifted 1.8 in both x and y from position 0.
    /// </summary>
    void placeCardOnDeck(int cardIndex, int atIndex, int mazziere,
                                        bool doAnimate = false, bool onTop=true)
    {
        deck[cardIndex].cardZoomType(CardType.Deck);
        deck[cardIndex].ToggleFace(false, deckHandler);
        deck[cardIndex].HighlightCard(false);
        deck[cardIndex].cardCouldBePlayed(false);
        deck[cardIndex].SelectCard(false);
        deck[cardIndex].played = false;
        float kdz = 0.9f; // quanto sfalsata
        Vector2 deckPos = LCTransformPoint(playerDeckPos, mazziere);
        placeCard(cardIndex,
                  deckPos.x - deck[cardIndex].relativeWidth / 2 + atIndex * kdz,
                  deckPos.y - deck[cardIndex].relativeHeight / 2 + atIndex * kdz,
                  doAnimate);
        if (Banco >= 0)
        {
            // The rotation follows the Banco's seat angle even when mazziere names another seat,
            // and is skipped while Banco is -1.
            deck[cardIndex].rotateCard((playerAngle[Banco] / Mathf.PI) * 180, true);
        }
        if (onTop)
        {
            bringCardToFront(cardIndex);
        }
        else
        {
            sendCardToBack(cardIndex);
        }
    }

    /// <summary>
    /// Slot 0 of a hand is the covered card and stays unplayed; later slots are face-up and marked
    /// played, which the AI code counts as cards whose values are known.
    /// </summary>
    void placeCardInPlayerHand(int cardIndex, int forPlayer, bool doAnimate = true)
    {
        // hand
        player[forPlayer].hand[player[forPlayer].num_cards_in_hand].index_to_deck = cardIndex;
        player[forPlayer].num_cards_in_hand++;
        if (player[forPlayer].num_cards_in_hand >1)
        {
            deck[cardIndex].played = true;
        }
        else
        {
            deck[cardIndex].played = false;
        }

        // render
        drawCardsForPlayer(forPlayer, doAnimate);
    }

    /// <summary>
    /// Loads the deck images for the selected deck, polling the handler's loading flag, then
    /// redraws the pile and every hand; deckLoading lets checkForGameStatus wait for all of this.
    /// </summary>
    IEnumerator drawAllCards()
    {
        deckLoading = true;
        deckHandler.LoadDeck(this.settings_deck_index);
        while (deckHandler.isLoadingDeck)
        {
            yield return new WaitForSeconds(standardLongSleepTime);
        }
        for (int i = 0; i < 40; i++)
        {
            deck[i].deckIndex = this.settings_deck_index;
        }
        drawDeck();
        drawDeckLabel(true);
        for (int i = 0; i < NumPlayers; i++)
        {
            drawCardsForPlayer(i, false);
        }
        deckLoading = false;
    }

    void drawCardsForPlayer(int forPlayer, bool doAnimate = true)
    {
        // Uncovered cards are drawn first, so the covered card, brought to front last, sits on top
        // of the fan.
        DrawUncoveredCardsForPlayer(forPlayer, doAnimate);
        DrawCoveredCardForPlayer(forPlayer, doAnimate);
    }

    /// <summary>
    /// Draws slot 0 at the seat anchor with the seat rotation, nudged along the seat's inward axis
    /// by a fraction of the card height: toward the centre by 10% when face up, toward the edge by
    /// 20% when face down.
    /// </summary>
    void DrawCoveredCardForPlayer(int playerIndex, bool doAnimate)
    {
        if (player[playerIndex].num_cards_in_hand <= 0)
        {
            return;
        }
        var thisCardIndex = player[playerIndex].hand[0].index_to_deck;
        deck[thisCardIndex].cardZoomType(CardType.Covered);
        if (deck[thisCardIndex].dorso)
        {
            deck[thisCardIndex].ToggleFace(false, deckHandler);
        }
        else
        {
            deck[thisCardIndex].ToggleFace(true, deckHandler);
        }
        deck[thisCardIndex].HighlightCard(false);
        deck[thisCardIndex].cardCouldBePlayed(false);
        deck[thisCardIndex].SelectCard(false);

        //////////////////////////////////////////////
        ////////// fisso sguscio se coperta

        float auxAngle = playerAngle[playerIndex];
        float cx = playerPos0[playerIndex].x;
        float cy = playerPos0[playerIndex].y;
        float kc = 0.1f;
        // A face-down card gets a negative factor, which turns each shift below into a move toward
        // the screen edge.
        if (deck[thisCardIndex].dorso)
        {
            kc = -0.2f;
        }
        if (playerIndex == 0)
        {
            cy = cy + deck[thisCardIndex].actualHeight * kc;
        }
        else if (playerIndex == 3)
        {
            cy = cy - deck[thisCardIndex].actualHeight * kc;
        }
        else if (playerIndex == 1 || playerIndex == 2)
        {
            cx = cx - deck[thisCardIndex].actualHeight * kc;
        }
        else if (playerIndex == 4 || playerIndex == 5)
        {
            cx = cx + deck[thisCardIndex].actualHeight * kc;
        }

        placeCard(thisCardIndex, cx, cy, doAnimate);
        deck[thisCardIndex].rotateCard((auxAngle / Mathf.PI) * 180, false);

        //////////////////////////////////////////////
        //////// cambio il colore se non coperta

        if (playerIndex == 0 && playerIndex != Banco && !deck[thisCardIndex].dorso && deck[thisCardIndex].stillHidden)
        {
            // Seat 0 sees its own face-up, still hidden card at 75% opacity when it is not the
            // Banco; every other case is fully opaque.
            deck[thisCardIndex].spriteRenderer.color = new Color(1f, 1f, 1f, 0.75f);
        }
        else
        {
            deck[thisCardIndex].spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
        }

        bringCardToFront(thisCardIndex);
    }

    /// <summary>
    /// The card is registered with the animation stack before its face is toggled, so waiting
    /// coroutines hold until it reports its animation complete.
    /// </summary>
    void flipCoveredCardForPlayer(int indexPlayer, bool faceUp=true)
    {
        int coveredCard = player[indexPlayer].hand[0].index_to_deck;
        AddObjectToAnimationStack(deck[coveredCard].gameObject, animatedObjectType.Card);
        deck[coveredCard].ToggleFace(faceUp, deckHandler);
        DrawCoveredCardForPlayer(indexPlayer, false);
    }


    /// <summary>
    /// Fans face-up slots 1 and up on an arc centred behind the seat. With 4 cards the step is 0.75
    /// / 3 = 0.25 rad and the three face-up cards sit at -0.25, 0 and 0.25 rad.
    /// </summary>
    void DrawUncoveredCardsForPlayer(int playerIndex, bool doAnimate)
    {
        float kh = 1.5f;
        float ArcLengthShift = 0;
        if (player[playerIndex].num_cards_in_hand > 1)
        {
            ArcLengthShift = (playerHandAperture) / (player[playerIndex].num_cards_in_hand - 1);
            float subAngle;
            float cx;
            float cy;
            int thisCardIndex;
            for (int i = 1; i < player[playerIndex].num_cards_in_hand; i++)
            {
                thisCardIndex = player[playerIndex].hand[i].index_to_deck;
                deck[thisCardIndex].cardZoomType(CardType.Uncovered);
                deck[thisCardIndex].ToggleFace(true, deckHandler);
                deck[thisCardIndex].HighlightCard(false);
                deck[thisCardIndex].cardCouldBePlayed(false);
                deck[thisCardIndex].SelectCard(false);

                //      * / PlayerK     angolo interno      x - x0       y - y0
                //     *               positivo antiorario  sinistra     su
                //  ****               negativo orario      destra       giu

                // spostmento lungo arco
                if (player[playerIndex].num_cards_in_hand == 2 && i == 1)
                {
                    // With a single face-up card the formula below gives 0, so that card is tilted
                    // by -playerHandApertureMaxGap, -0.2 rad, instead.
                    subAngle = -playerHandApertureMaxGap;
                }
                else
                {
                    subAngle = -(ArcLengthShift * (player[playerIndex].num_cards_in_hand - 1) / 2)
                                + ArcLengthShift * (i - 1)
                                + ArcLengthShift / 2;
                }
                // The radius is 1.5 card heights for each card, so it follows the current card
                // size.
                playerHandRadius = kh * deck[thisCardIndex].actualHeight;
                subAngle = subAngle + playerAngle[playerIndex];
                // For seat 0, where the angle is 0, this gives cx = x0 - R·sin(sub) and cy = y0 +
                // h/4 + R·(cos(sub) - 1): the middle card sits h/4 above the anchor, and at 0.25
                // rad a card moves about 0.37h sideways and 0.05h down.
                cx = playerPos0[playerIndex].x - playerHandRadius * Mathf.Sin(subAngle)
                    + Mathf.Sin(playerAngle[playerIndex]) * ( playerHandRadius - deck[thisCardIndex].actualHeight / 4 );
                cy = playerPos0[playerIndex].y + playerHandRadius * Mathf.Cos(subAngle)
                    - Mathf.Cos(playerAngle[playerIndex]) * (playerHandRadius - deck[thisCardIndex].actualHeight / 4);

                placeCard(thisCardIndex, cx, cy, doAnimate);
                deck[thisCardIndex].gameObject.transform.rotation =
                                                                    Quaternion.AngleAxis((subAngle / Mathf.PI) * 180, new Vector3(0, 0, 1));
                bringCardToFront(thisCardIndex);
            }
        }
    }


    // GAME LOGIC ------------------------------------------------------------------------
    void SwitchMazziere()
    {
        // The first pick is seat 0 or 1, as Range with int bounds excludes 2; after that the Banco
        // moves to the next seat number, wrapping from 5 to 0.
        if (Banco < 0)
        {
            // first time
            Banco = UnityEngine.Random.Range(0, 2);
        }
        else
        {
            Banco = (Banco + 1) % NumPlayers;
        }
    }

    /// <summary>
    /// Card values below 8 score their value and higher values score 0.5, so a 5 scores 5 and a 9
    /// scores 0.5; the matta card id returns MATTA_VALUE regardless of value.
    /// </summary>
    float CardScoreValue(int indexToDeck)
    {
        float retValue = 0;
        if (deck[indexToDeck].cardValue() < 8)
        {
            retValue = deck[indexToDeck].cardValue();
        }
        else
        {
            retValue = 0.5f;
        }
        // sette matte e rè mezzi valore
        if (indexToDeck == settings_matta_index)
        {
            retValue = MATTA_VALUE;
        }

        return retValue;
    }

    /// <summary>
    /// Puts a seat's hand back under the pile in random order. With top_index 30 and 3 cards,
    /// positions 0..30 move to 3..33, the hand goes to positions 0..2 and top_index becomes 33.
    /// </summary>
    void CardsToEvacuationPointForPlayer(int indexPlayer)
    {
        int n = player[indexPlayer].num_cards_in_hand;
        int[] t = new int[n];
        // buttiamo nel mazzo le carte della mano di quel giocatore
        int howManyTimesCardShuffled = 15;
        int randIndex = 0;
        int replacer = 0;
        for (int k = 0; k < n; k++)
        {
            t[k] = player[indexPlayer].hand[k].index_to_deck;
        }
        // Fifteen passes of random swaps mix the returned cards so their order under the pile does
        // not follow the hand.
        for (int k = 0; k < howManyTimesCardShuffled; k++)
        {
            for (int j = 0; j < n; j++)
            {
                randIndex = UnityEngine.Random.Range(0, n - 1);
                replacer = t[j];
                t[j] = t[randIndex];
                t[randIndex] = replacer;
            }
        }
        for (int i = top_index; i >= 0; i--)
        {
            deck_pointer[i + n] = deck_pointer[i];
        }
        for (int i = 0; i < n; i++)
        {
            deck_pointer[i] = t[i];
        }
        top_index = top_index + n;
        for (int i = 0; i < top_index; i++)
        {
            deck[deck_pointer[i]].ToggleFace(false, deckHandler);
        }
        // The animated slide uses the Banco's deck spot, and the seat's score tag is cleared right
        // away.
        StartCoroutine(DrawNCardsInDeck(n, Banco, true));
        pointTags[indexPlayer].updatePoints(0, 0);
    }

    void assign_1card_to_player(int giocatore_index, bool doAnimate)
    {
        if (there_is_sound)
        {
            audio.PlayOneShot(sound_fruscio, soundVolume);
        }

        // dealtCard stays -1 when the pile is empty.
        var dealtCard = -1;
        if (top_index >= 0)
        {
            dealtCard = deck_pointer[pickDeckTopCard()];
        }
        else
        {
			// ...may raise index out of range exception -------------------------------------->>>>
        }

        // Cards dealt to seat 0 stay in the unknowns list; cards dealt to every other seat leave
        // it.
        if (giocatore_index > 0)
        {
            remove_from_unknowns_pointer(dealtCard);
        }
        placeCardInPlayerHand(dealtCard, giocatore_index, doAnimate);
    }

    /// <summary>
    /// Waits for messages and animations, redraws the pile animated, then deals one covered card to
    /// each sitting seat in turn order, waiting between cards, and starts the first turn through
    /// ReleaseGameStatus.
    /// </summary>
    IEnumerator distribute_cards_first_turn()
    {
        while (gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(standardSleepTime);
        }
        drawDeckLabel();
        drawDeck(true);
        while (areItemsAnimating())
        {
            yield return new WaitForSeconds(standardSleepTime);
        }

        for (int i = 0; i < NumSittingPlayers; i++)
        {
            while (gameView.showingPlayerMessage || areItemsAnimating())
            {
                yield return new WaitForSeconds(standardLongSleepTime);
            }
            assign_1card_to_player(PointerPlayers[i], true);
        }
        drawDeckLabel(true);

        StartCoroutine(ReleaseGameStatus());
    }

    /// <summary>
    /// Rebuilds PointerPlayers from scratch as the sitting seats in ascending seat order.
    /// </summary>
    void BuildPointingPlayers()
    {
        NumSittingPlayers = 0;
        for (int i = 0; i < NumPlayers; i++)
        {
            if (player[i].status == PlayerModel.playerStatus.playerStatusSitting)
            {
                PointerPlayers[NumSittingPlayers] = i;
                NumSittingPlayers++;
            }
        }
    }

    /// <summary>
    /// Rotates PointerPlayers so the Banco is last. With [0, 2, 3, 5] and Banco 2, x is 1 and the
    /// result is [3, 5, 0, 2]. A Banco of -1 picks a random entry as Banco; a Banco not in the list
    /// leaves x at -1 and the order unchanged.
    /// </summary>
    void SortPointingPlayersWithBancoBeing(int indexBanco)
    {
        int x = -1;
        if ( indexBanco == -1 && NumSittingPlayers > 0)
		{
			x = UnityEngine.Random.Range(0, NumSittingPlayers - 1);
			Banco = PointerPlayers[x];
			indexBanco = Banco;
		}
		int[] t = new int[NumSittingPlayers];
        if ( x < 0 )
		{
			for (int i = 0; i < NumSittingPlayers; i++)
			{
				if (PointerPlayers[i] == indexBanco)
				{
					x = i;
					// Setting i past the bound ends the search at the first match.
					i = NumSittingPlayers + 1; // uscita dal ciclo
				}
			}
		}
        for (int i = 0; i < NumSittingPlayers; i++)
        {
            t[i] = PointerPlayers[(i + x + 1) % NumSittingPlayers];
        }
        for (int i = 0; i < NumSittingPlayers; i++)
        {
            PointerPlayers[i] = t[i];
        }
    }


    /// <summary>
    /// Marks the seat kicked, shows the kick message, and closes the gap in PointerPlayers so later
    /// entries move down by one.
    /// </summary>
    void KickPlayer(int indexInPointingPlayerToPurge)
    {

        player[PointerPlayers[indexInPointingPlayerToPurge]].status = PlayerModel.playerStatus.playerStatusKicked;
        showPlayerGameMessage(playerActionType.KICK, PointerPlayers[indexInPointingPlayerToPurge], "");
        for (int i = indexInPointingPlayerToPurge; i < NumSittingPlayers - 1; i++)
        {
            PointerPlayers[i] = PointerPlayers[i + 1];
        }
        NumSittingPlayers--;
    }

    /// <summary>
    /// Counts Owner and Guest seats that are sitting; StartMano ends the game when this reaches 0.
    /// </summary>
    int IsAnyHumanSitting()
    {
        int howManyHumans = 0;
        for (int i = 0; i < NumPlayers; i++)
        {
            if (player[i].type == PlayerModel.playerType.Owner || player[i].type == PlayerModel.playerType.Guest)
            {
                if (player[i].status == PlayerModel.playerStatus.playerStatusSitting)
                {
                    howManyHumans++;
                }
            }
        }
        return howManyHumans;
    }

    /// <summary>
    /// Returns the Owner's seat only when no seat has type Guest, whatever the seats' status; with
    /// any guest it returns -1.
    /// </summary>
    int IsOwnerPlayingAlone()
    {
        int ownerIndex = -1, howManyGuests = 0;
        for ( int i = 0; i<NumPlayers; i++)
        {
            if ( player[i].type == PlayerModel.playerType.Owner)
            {
                ownerIndex = i;
            }
            if (player[i].type == PlayerModel.playerType.Guest)
            {
                howManyGuests++;
            }
        }
        if ( howManyGuests > 0) ownerIndex = -1;
        return ownerIndex;
    }

    /// <summary>
    /// True when no seat other than the Banco holds cards; ReleaseGameStatus then goes straight to
    /// settlement.
    /// </summary>
    bool IsBancoAlone()
    {
        bool returnValue = true;
        for (int i = 0; i<NumPlayers; i++)
        {
            if ( i != Banco)
            {
                returnValue = returnValue && !(player[i].num_cards_in_hand > 0);
            }
        }
        return returnValue;
    }

    bool IsActivePlayerHuman()
    {
        // ActivePlayer must be 0 or more here, since it indexes PointerPlayers.
        return IsPlayerHuman(PointerPlayers[ActivePlayer]);
    }

    bool IsPlayerHuman(int indexPlayer)
    {
        return (player[indexPlayer].type == PlayerModel.playerType.Guest || player[indexPlayer].type == PlayerModel.playerType.Owner);
    }

    bool IsActivePlayerOwner()
    {
        return player[PointerPlayers[ActivePlayer]].type == PlayerModel.playerType.Owner;
    }

    bool IsThisPlayerTheOwner(int indexPlayer)
    {
        return player[indexPlayer].type == PlayerModel.playerType.Owner;
    }

    public enum playerActionType { None = -1, STA, CARD, SBALLA, has7MEZZO, has7MEZZOR,
                                    X2, LAST_ROUND_CALLED, LAST_ROUND, ROUND, SHUFFLE,
                                    REGISTER, KICK, PAYIN, PAYOUT };

    // richiesta di scelta effettuata da giocatore
    public IEnumerator playerAction(int indexPlayer, playerActionType aType, float bet = -1)
    {
        // Places the bet for a non-Banco stay or draw, waits for the table to settle, shows the
        // action message, then dispatches to the handler. The handlers run as separate coroutines,
        // so PlayerActionInProgress drops before they finish.
        PlayerActionInProgress = true;
        showPlayerControls(false);
        playerControls.lockBet();
        if (aType == playerActionType.STA || aType == playerActionType.CARD)
        {
            if (indexPlayer != Banco)
            {
                // Bets below minBet, including the default -1, are raised to minBet.
                if (bet < minBet)
                {
                    bet = minBet;
                }
                // A visible first coin means a pile is already on the table, so the bet is placed
                // only once per hand.
                if (bet > 0 && !coinsPiles[indexPlayer].pileOfCoins[0].activeInHierarchy)
                {
                    player[indexPlayer].bet = bet;

                    coinsPiles[indexPlayer].gameObject.SetActive(true);
                    coinsPiles[indexPlayer].updateCoins(bet, minBet, maxBet, this.Currencies[CurrencyIndex]);
                    Vector2 TagPos = LCTransformPoint(playerBetPos, indexPlayer);
                    coinsPiles[indexPlayer].relativePosition = new Vector3(TagPos.x, TagPos.y, 0);
                    coinsPiles[indexPlayer].moveTo(new Vector3(screenX0 + TagPos.x, screenY0 + TagPos.y, 0), false);
                    if (there_is_sound) audio.PlayOneShot(sound_coin_start, soundVolume);
                    // Seats other than 0 pause HoldTime so the bet is seen before the action.
                    if (indexPlayer != 0) yield return new WaitForSeconds(HoldTime);
                }
            }
        }
        while (gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(HoldTime);
        }

        // STA and CARD messages are shown only for AI seats, since a human's choice is already
        // visible; bust and 7.5 messages are shown for every seat.
        if (!SKIP_FLAG)
        {
            switch (aType)
            {
                case playerActionType.STA:
                    if (player[indexPlayer].type == PlayerModel.playerType.AI)
                    {
                        showPlayerGameMessage(playerActionType.STA, indexPlayer);
                        while (gameView.showingPlayerMessage)
                        {
                            yield return new WaitForSeconds(HoldTime);
                        }
                    }
                    break;
                case playerActionType.CARD:
                    if (player[indexPlayer].type == PlayerModel.playerType.AI)
                    {
                        showPlayerGameMessage(playerActionType.CARD, indexPlayer);
                        while (gameView.showingPlayerMessage)
                        {
                            yield return new WaitForSeconds(HoldTime);
                        }
                    }
                    break;
                case playerActionType.SBALLA: // durante il gioco del banco non può mai sballare
                    showPlayerGameMessage(playerActionType.SBALLA, indexPlayer);
                    break;
                case playerActionType.has7MEZZO: // durante il gioco può tenere 7 e mezzo contro il banco
                    // Reaching 7.5 with exactly two cards gets the has7MEZZOR message instead of
                    // has7MEZZO.
                    if (player[indexPlayer].num_cards_in_hand == 2)
                    {
                        showPlayerGameMessage(playerActionType.has7MEZZOR, indexPlayer);
                    }
                    else
                    {
                        showPlayerGameMessage(playerActionType.has7MEZZO, indexPlayer);
                    }
                    break;
                default:
                    break;
            }
        }

        switch (aType)
        {
            case playerActionType.STA:
                playerPlays_Sta(indexPlayer, bet);
                break;
            case playerActionType.CARD:
                StartCoroutine(playerPlays_CallCard(indexPlayer, bet));
                break;
            case playerActionType.SBALLA:
                StartCoroutine(playerSballa(indexPlayer));
                break;
            case playerActionType.has7MEZZO:
                playerHas7mezzo(indexPlayer);
                break;
            default:
                break;
        }

        PlayerActionInProgress = false;
        yield return null;
    }

    /// <summary>
    /// The Banco standing ends the hand and goes to settlement; any other seat passes the turn on.
    /// </summary>
    public void playerPlays_Sta(int indexPlayer, float bet)
    {
        UpdateScoreLabelForPlayer(indexPlayer);
        if (indexPlayer == Banco)
        {
            StartCoroutine(FacciamoIContiDellaMano());
        }
        else
        {
            GoToNextPlayer();
        }
    }

    /// <summary>
    /// Deals one card, then waits for the deal animation and decides: over 7.5 goes to SBALLA,
    /// exactly 7.5 to has7MEZZO, anything else restarts ReleaseGameStatus with ActivePlayer
    /// unchanged, so the same seat acts again.
    /// </summary>
    IEnumerator playerPlays_CallCard(int indexPlayer, float bet)
    {
        assign_1card_to_player(indexPlayer, true);
        UpdateScoreLabelForPlayer(indexPlayer);
        while (gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(HoldTime);
        }
        // resto in attesa fino a fine mescolio carta
        if (player[indexPlayer].current_score_total > 7.5) // ha sballato
        {
            StartCoroutine(playerAction(indexPlayer, playerActionType.SBALLA));
        }
        else if (player[indexPlayer].current_score_total == 7.5) // ha preso 7 e mezzo
        {
            StartCoroutine(playerAction(indexPlayer, playerActionType.has7MEZZO));
        }
        else
        {
            StartCoroutine(ReleaseGameStatus());
        }
    }

    /// <summary>
    /// Reveals the covered card and freezes the seat at 7.5. Two cards make it Ha7mezzoReale and
    /// record it in WhoHas7mezzoRealeFirst, overwriting any earlier seat. The last entry of
    /// PointerPlayers is the Banco, so that seat goes to settlement.
    /// </summary>
    void playerHas7mezzo(int indexPlayer)
    {
        // flip facedown card
        deck[player[indexPlayer].hand[0].index_to_deck].stillHidden = false;
        flipCoveredCardForPlayer(indexPlayer, true);
        deck[player[indexPlayer].hand[0].index_to_deck].played = true;
        pointTags[indexPlayer].updatePoints(player[indexPlayer].current_score_total, 0);

        if (player[indexPlayer].num_cards_in_hand == 2)
        {
            player[indexPlayer].Ha7mezzoReale = true;
            WhoHas7mezzoRealeFirst = indexPlayer;
        }
        if (indexPlayer == PointerPlayers[NumSittingPlayers - 1]) // == gioca il banco
        {
            StartCoroutine(FacciamoIContiDellaMano());
        }
        else
        {
            GoToNextPlayer();
        }
    }

    /// <summary>
    /// Reveals the covered card, returns the hand under the pile and, for a non-Banco seat, pays
    /// its bet to the Banco at once before passing the turn. A busting Banco is reset before
    /// settlement, and RegolaBilancioBancoVs reads a Banco total of 0 as its bust.
    /// </summary>
    IEnumerator playerSballa(int indexPlayer)
    {
        // flip facedown card
        deck[player[indexPlayer].hand[0].index_to_deck].stillHidden = false;
        flipCoveredCardForPlayer(indexPlayer, true);
        deck[player[indexPlayer].hand[0].index_to_deck].played = true;
        pointTags[indexPlayer].updatePoints(player[indexPlayer].current_score_total, 0);

        while (gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(HoldTime);
        }
        // collect cards towards evacuation point
        CardsToEvacuationPointForPlayer(indexPlayer);

        // update player ui
        while (gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(HoldTime);
        }

        if (indexPlayer == PointerPlayers[NumSittingPlayers - 1]) // == gioca il banco
        {
            player[indexPlayer].initPlayer(false);
            StartCoroutine(FacciamoIContiDellaMano());
        }

        else
        {
            StartCoroutine(PayBet(indexPlayer,
                                      PointerPlayers[NumSittingPlayers - 1]
                                      , 1, player[indexPlayer].bet, false));

            while (gameView.showingPlayerMessage || areItemsAnimating())
            {
                yield return new WaitForSeconds(HoldTime);
            }

            player[indexPlayer].initPlayer(false);
            GoToNextPlayer();
        }
    }

    /// <summary>
    /// Hides the controls, moves to the next PointerPlayers entry and starts its turn.
    /// </summary>
    void GoToNextPlayer()
    {
        showPlayerControls(false);
        ActivePlayer++;
        StartCoroutine(ReleaseGameStatus());
    }

    void ReportDroppedGame()
    {
        // A game left between its third hand and its last, with seat 0 still holding money, is
        // reported to the stats as dropped.
        if (Mano > 2 && Mano < numHands && player[0].budget > 0)
            myStats.assessAndReportGameEndedForPlayer(player[0], 0, uiManager.deckName(settings_deck_index), true);
    }

    void opponentCanPlay() // only multiplayer renravik
    {
        if (!myMultiplayerSupport.iAmInMultiplayer)
        {
            pc_plays();
        }
    }

    void pc_plays()
    {
        int iAm = 1;
        if (player[iAm].num_cards_in_hand > 0)   // partecipa al gioco
        {
        }
    }

    /// <summary>
    /// Clears all per-game tracking, including the stop and hold flags that StopCurrentGame set,
    /// and empties the table view.
    /// </summary>
    void initGame()
    {
        NumSittingPlayers = 0;
        ActivePlayer = -1;
        Banco = -1;
        Mano = 0;
        ThereIsMatta = -1;
        WhoHas7mezzoRealeFirst = -1;
        GameShallStop = false;
        PutGameOnHold = false;
        SKIP_FLAG = false;
        resetView();
        showPlayerControls(false);
    }

    void resetAllPlayers(bool full=false)
    {
        for (int i = 0; i < NumPlayers; i++)
        {
            // full is passed straight to each PlayerModel; StartGame uses true, StartMano false.
            player[i].initPlayer(full);
        }
    }

    /// <summary>
    /// Clears the same tracking as initGame but leaves the flags and the view; with ActivePlayer at
    /// -1, showContinueButton turns false.
    /// </summary>
    void closeGame()
    {
        NumSittingPlayers = 0;
        ActivePlayer = -1;
        Banco = -1;
        Mano = -1;
        ThereIsMatta = -1;
        WhoHas7mezzoRealeFirst = -1;
    }

    public void HoldCurrentGame(bool doHold)
    {
        PutGameOnHold = doHold;
    }

    /// <summary>
    /// GameShallStop makes the next ReleaseGameStatus exit. GameStopping is raised only when an AI
    /// seat is acting, because its turn chain must reach ReleaseGameStatus to clear it;
    /// StartNewGameWithParameters waits on that.
    /// </summary>
    void StopCurrentGame()
    {
        // inform release game status to stop current game
        GameShallStop = true;
        if (ActivePlayer >= 0 && PointerPlayers[ActivePlayer] >= 0 &&
                        player[PointerPlayers[ActivePlayer]].type == PlayerModel.playerType.AI)
        {
            GameStopping = true;
        }
        else
        {
            GameStopping = false;
        }

        // to avoid intra-game logic interuptions
        PutGameOnHold = true;

        // reset game tracking info
        closeGame();
    }

    /// <summary>
    /// Restarts with the current seat types, starting budget, maximum bet and hand count.
    /// </summary>
    public void StartNewGame()
    {

        PlayerModel.playerType[] types = new PlayerModel.playerType[NumPlayers];
        for (int i = 0; i < NumPlayers; i++) {
            types[i] = player[i].type;
        }
        StartCoroutine(StartNewGameWithParameters(types, startingBudget, maxBet, numHands));
    }

    public IEnumerator StartNewGameWithParameters(PlayerModel.playerType[] pTypes,
                                                    float newStartingBudget,
                                                    float newMaxBet,
                                                    int newNumHands)
    {
        // The dropped-game report is made before StopCurrentGame resets Mano, which the report
        // reads.
        ReportDroppedGame();

        StopCurrentGame();
        // Waits until any action, AI turn, message and animation has ended, plus a margin of two
        // HoldTime periods, before touching the table.
        while (PlayerActionInProgress || GameStopping || gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(standardSleepTime);
        }
        yield return new WaitForSeconds(2 * HoldTime);
        
        // clear game view 
        resetView();
        
        // players setup
        for (int i = 0; i < NumPlayers; i++)
        {
			// AI and Owner seats sit; any other type, such as Guest, stands for this game.
			if (pTypes[i] == PlayerModel.playerType.AI ||
						 pTypes[i] == PlayerModel.playerType.Owner)
			{
				player[i].status = PlayerModel.playerStatus.playerStatusSitting;
				if (pTypes[i] == PlayerModel.playerType.AI)
					player[i].ai_index = (PlayerModel.aiIndex)((2 - myRules.DifficultyLevelStore) * 2 + UnityEngine.Random.Range(0, 2));
				PointerPlayers[NumSittingPlayers] = i;
				NumSittingPlayers++;
			}
			else
			{
				player[i].status = PlayerModel.playerStatus.playerStatusStanding;
			}
            player[i].type = pTypes[i];
            player[i].playerName = randomPlayerName();
            playersInfos[i].updatePlayerInfo(player[i].playerName, true);
        }

        // refresh game options
        forceRestartGame = false;
        numHands = newNumHands;
        startingBudget = newStartingBudget;
        maxBet = newMaxBet;
        // minBet follows maxBet: a maximum of 50 gives a minimum of 5, which is also the step
        // DiscretizeBet rounds to.
        minBet = 0.1f * maxBet;
        
		// start new game
		StartGame();
    }

    /// <summary>
    /// Reports the start, clears tracking, builds the turn list from the sitting seats, resets
    /// every seat fully and gives each sitting seat the starting budget before the first hand.
    /// </summary>
    void StartGame()
    {
        myStats.reportGameStarted(uiManager.deckName(this.settings_deck_index));

        initGame();

        BuildPointingPlayers();

        resetAllPlayers(true);

        for (int i = 0; i < NumSittingPlayers; i++)
        {
            player[PointerPlayers[i]].budget = startingBudget;
            playersBudgets[PointerPlayers[i]].updatePlayerBudget(player[PointerPlayers[i]].budget, Currencies[CurrencyIndex], true);
        }

        StartMano();
    }

    void StartMano()
    {
        // After the first hand, seats that cannot cover minBet are kicked, the game ends when no
        // human or at most one seat is left, and the Banco and reshuffle are decided; the first
        // hand picks a random Banco and shuffles.
        bool somebodyToBeKicked = false;
        bool shuffleAgain = false;
        if (Mano > 0)
        {
			if ( startingBudget > 0 )
			{
				for (int i = 0; i < NumSittingPlayers; i++)
				{
					if (player[PointerPlayers[i]].budget < minBet)
					{
						if (PointerPlayers[i] == Banco)
						{
							somebodyToBeKicked = true;
						}
						KickPlayer(i);
						// KickPlayer shifts the later entries down, so the same index is checked
						// again.
						i--;
					}
				}
				if (IsAnyHumanSitting() <= 0 || NumSittingPlayers <= 1)
				{
					CASSA();
					return;
				}
			}
            // A kicked Banco, a matta or a two-card 7.5 in the last hand forces a reshuffle, as do
            // BancoGoesAt and ShuffleDeckAt set to 1.
            if (BancoGoesAt == 1 || somebodyToBeKicked || ShuffleDeckAt == 1 || ThereIsMatta >= 0 || WhoHas7mezzoRealeFirst >= 0)
            {
                shuffleAgain = true;
            }

            if (BancoGoesAt == 1)
            {
                // The previous Banco was the last entry, so entry 0 is the next seat in turn
                // order. With [3, 5, 0, 2] and Banco 2, the new Banco is 3 and the list becomes
                // [5, 0, 2, 3].
                Banco = PointerPlayers[0];
                SortPointingPlayersWithBancoBeing(Banco);
            }
            else if (somebodyToBeKicked)
            {
                if (WhoHas7mezzoRealeFirst >= 0)
                {
                    Banco = WhoHas7mezzoRealeFirst;
                    SortPointingPlayersWithBancoBeing(Banco);
                }
                else
                {
                    Banco = PointerPlayers[0];
                    SortPointingPlayersWithBancoBeing(Banco);
                }
            }
            else if (WhoHas7mezzoRealeFirst >= 0)
            {
                Banco = WhoHas7mezzoRealeFirst;
				SortPointingPlayersWithBancoBeing(Banco);
            }
        }
        else
        {
            SortPointingPlayersWithBancoBeing(-1);
            ShuffleDeck();
        }

        // reset game for the new round / mano
        ActivePlayer = 0;
		// Turn order restarts at entry 0 and Mano counts the new hand before Apparecchia writes
		// the hand counter.
		WhoHas7mezzoRealeFirst = -1;
		ThereIsMatta = -1;
		Mano++;
        resetAllPlayers(false);
        Apparecchia();
        HighlightBanco(Banco);

        // refresh deck
        drawDeck();
        // The pile is drawn once as it is, then shuffled and drawn again when needed.
        if (shuffleAgain)
        {
            ShuffleDeck();
            drawDeck();
        }
		
        // distribuzione carte ai giocatori
        StartCoroutine(distribute_cards_first_turn());
    }

    /// <summary>
    /// A hand count of 0 loops without end. With 10 hands, after hand 9 the last-round message is
    /// shown and hand 10 starts; after hand 10, Mano is no longer below 10 and CASSA closes the
    /// game.
    /// </summary>
    void EndMano()
    {
        if (numHands == 0)
        {
            StartMano(); // next round
        }
        else if (Mano < numHands)
        {
            if (Mano == numHands - 1)
            {
                showPlayerGameMessage(playerActionType.LAST_ROUND, -1, string.Empty);
            }
            StartMano(); // next round
        }
        else
        {
            CASSA();
        }
    }

	IEnumerator ReleaseGameStatus()
	{
		// The seat is read before any wait, so the seat acting is the one ActivePlayer pointed to
		// when this coroutine started.
		int indexPlayer = PointerPlayers[ActivePlayer];
		// Saving first means a restore resumes at the start of this turn.
		saveGameStatus();
		while (PutGameOnHold || GameShallStop)
		{
			if (!SKIP_FLAG)
			{
				yield return new WaitForSeconds(SleepTime);
			}
			// A stop request ends the turn chain here and clears GameStopping so a pending
			// StartNewGameWithParameters can proceed.
			if (GameShallStop)
			{
                GameStopping = false;
                yield break;
			}
		}
        while (gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(HoldTime);
        }

        // The extra pause gives each turn a visible gap after the last animation.
        yield return new WaitForSeconds(HoldTime);
        GameStopping = false;
		HighlightPlayer(indexPlayer);
		if (indexPlayer == Banco)
		{
			// On the Banco's turn its covered card is revealed for everyone before it plays.
			deck[player[indexPlayer].hand[0].index_to_deck].stillHidden = false;
			flipCoveredCardForPlayer(indexPlayer, true);
			deck[player[indexPlayer].hand[0].index_to_deck].played = true;

            // se il banco non ha punti è automatico va direttamente a FacciamoI
            if (IsBancoAlone())
            {
                StartCoroutine(FacciamoIContiDellaMano());
                yield break;
            }
		}
		// AI seats decide at once; human seats get the controls and see their covered card face
		// up.
		if (player[indexPlayer].type == PlayerModel.playerType.AI)
		{
			showPlayerControls(false);
			AI_Evaluation(indexPlayer);
		}
		else if (IsPlayerHuman(indexPlayer))
		{
            showPlayerControls(true);
            // eventually setup card from covered to stillhidden
            // flipping faceizing card
			deck[player[indexPlayer].hand[0].index_to_deck].stillHidden = true;
			// With the stillHidden mark, DrawCoveredCardForPlayer draws seat 0's face-up card at
			// 75% opacity when seat 0 is not the Banco.
			flipCoveredCardForPlayer(indexPlayer, true);
            if (indexPlayer == Banco)
            {
                playerControls.lockBet();
            }
		}
	}

	void CallLastTurn()
	{ 
		// Sets the limit so exactly one more hand follows the current one: with Mano 4, numHands
		// becomes 5, EndMano shows the last-round message and starts hand 5, then closes the game.
		numHands = Mano+1;
	}

    void CASSA()
    {
        // Seat 0's gain over the starting budget, floored at 0, so ending with 80 of 100 reports
        // 0.
        float gains = player[0].budget - startingBudget;
        if (gains < 0) gains = 0;
        
        showPlayerGameMessage(playerActionType.REGISTER);

        uiManager.ShowScoreView(true, player, PointerPlayers, NumSittingPlayers, gains, this.Currencies[CurrencyIndex], startingBudget, Mano, numHands);
        resetView();
        StopCurrentGame();
    }

    /// <summary>
    /// Pays betValue PayFactor times, each time taking it from the loser, animating the coins to
    /// the winner's budget and crediting the winner afterwards. With factor 2 and a bet of 10, the
    /// loser loses 20 and the winner gains 20 across two animations.
    /// </summary>
    IEnumerator PayBet(int FromLooser, int ToWinner, float PayFactor, float betValue,
                                bool withPayOutMsg = true)
    {
        if (withPayOutMsg)
        {
            // A payment to the Banco shows PAYOUT at the loser's seat; any other payment shows
            // PAYIN at the winner's seat.
            if (ToWinner == Banco)
            {
                showPlayerGameMessage(playerActionType.PAYOUT, FromLooser, string.Empty);
            }
            else
            {
                showPlayerGameMessage(playerActionType.PAYIN, ToWinner, string.Empty);
            }
        }
        while (gameView.showingPlayerMessage || areItemsAnimating())
        {
            yield return new WaitForSeconds(HoldTime);
        }

        if (PayFactor == 2)
        {
            showPlayerGameMessage(playerActionType.X2, ToWinner, string.Empty);
        }

        for (int i = 0; i < PayFactor; i++)
        {
            player[FromLooser].budget = player[FromLooser].budget - betValue;
            playersBudgets[FromLooser].updatePlayerBudget(player[FromLooser].budget, Currencies[CurrencyIndex], true);
            moveBet(FromLooser, ToWinner, true, betValue);

            while (gameView.showingPlayerMessage || areItemsAnimating())
            {
                yield return new WaitForSeconds(standardSleepTime);
            }
            
            // The winner's own bet pile is hidden once the coins have arrived.
            coinsPiles[ToWinner].gameObject.SetActive(false);
            player[ToWinner].budget = player[ToWinner].budget + betValue;
            playersBudgets[ToWinner].updatePlayerBudget(player[ToWinner].budget, Currencies[CurrencyIndex], true);
        }

    }

    /// <summary>
    /// Reuses the loser's coin pile as the moving stack: it appears at the loser's bet spot, or at
    /// the budget spot when the Banco pays, then animates to the winner's budget spot. When the
    /// animation ends, RemoveCoinsPileFromAnimationStack clears it.
    /// </summary>
    void moveBet(int FromLooser, int ToWinner, bool doAnimate, float betValue)
    {
        if (doAnimate)
        {
            AddObjectToAnimationStack(coinsPiles[FromLooser].gameObject, animatedObjectType.CoinsPile);
        }

        // iniziale scomparsa
        Vector2 TagPos;
        if (FromLooser == Banco)
        {
            TagPos = LCTransformPoint(playerBudgetPos, FromLooser);
        }
        else
        {
            TagPos = LCTransformPoint(playerBetPos, FromLooser);
        }
        coinsPiles[FromLooser].relativePosition = new Vector3(TagPos.x, TagPos.y, 0);
        coinsPiles[FromLooser].moveTo(new Vector3(screenX0 + TagPos.x, screenY0 + TagPos.y, 0), false);
        coinsPiles[FromLooser].updateCoins(betValue, minBet, maxBet, Currencies[CurrencyIndex]);
        coinsPiles[FromLooser].gameObject.SetActive(true);

        //finale comparsa
        TagPos = LCTransformPoint(playerBudgetPos, ToWinner);

        coinsPiles[FromLooser].relativePosition = new Vector3(TagPos.x, TagPos.y, 0);
        coinsPiles[FromLooser].moveTo(new Vector3(screenX0 + TagPos.x, screenY0 + TagPos.y, 0), true);
    }

    /// <summary>
    /// Sums every card except the matta, then applies the matta rules; as a side effect it records
    /// this seat in ThereIsMatta.
    /// </summary>
    void calculateScoreTotalForPlayer(int indexPlayer)
    {
        float theSum = 0;
        int withMatta = -1;
        for (int i = 0; i < player[indexPlayer].num_cards_in_hand; i++)
        {
            if (CardScoreValue(player[indexPlayer].hand[i].index_to_deck) != MATTA_VALUE)
            {
                theSum = theSum + CardScoreValue(player[indexPlayer].hand[i].index_to_deck);
            }
            else
            {
                withMatta = i;
                ThereIsMatta = indexPlayer;
            }
        }
        if (withMatta < 0)
        {
            // non ce' matta
        }
        else if (withMatta >= 0) // ce' la matta
        {
            // With the matta, a whole sum below 7 becomes 7 (a lone matta or 4 gives 7), a whole 7
            // gains MinValoreMatta (7.5 at 0.5), a half sum up to 7 becomes 7.5 (3.5 gives 7.5),
            // and larger sums gain MinValoreMatta, so 7.5 becomes 8 and busts.
            if ((int)(10 * theSum) % 10 == 0 && theSum <= 7)
            {
                if (theSum < 7)
                {
                    theSum = 7;
                }
                else if (MinValoreMatta == 1)
                {
                    theSum = (theSum + MinValoreMatta);
                }
                else
                {
                    theSum = theSum + 0.5f;
                }
            }
            else if (theSum <= 7)
            {
                theSum = 7.5f;
            }
            else if (MinValoreMatta == 1)
            {
                theSum = theSum + 1;
            }
            else
            {
                theSum = theSum + (MinValoreMatta);
            }
        }
        player[indexPlayer].current_score_total = theSum;
    }

    /// <summary>
    /// Computes what other seats may see: the Banco and a busted seat show their full total, other
    /// seats show the sum of face-up cards, with a face-up matta turned into a guess of 6 or 6.5.
    /// </summary>
    void calculateScoreVisiblePlayer(int indexPlayer)
    {
        float partial_sum = 0;
        bool thereIsMatta = false;
        if (indexPlayer == Banco)
        {
            player[indexPlayer].current_score_visible = player[indexPlayer].current_score_total;
        }
        else if (player[indexPlayer].current_score_total > 7.5) // total sballa
        {
            player[indexPlayer].current_score_visible = player[indexPlayer].current_score_total; // somma
        }
        else
        {
            // uno scoperto
            for (int i = 1; i < player[indexPlayer].num_cards_in_hand; i++)
            {
                if (CardScoreValue(player[indexPlayer].hand[i].index_to_deck) != MATTA_VALUE)
                {
                    partial_sum = partial_sum + CardScoreValue(player[indexPlayer].hand[i].index_to_deck);
                }
                else
                {
                    thereIsMatta = true;
                }
            }
            if (!thereIsMatta)
            {
                player[indexPlayer].current_score_visible = partial_sum;
            }
            else if (partial_sum == 0)
            {
                // A face-up matta with no other face-up value, or with a whole sum up to 5 such as
                // 3, shows 6; any other case, such as 2.5 or 6, shows 6.5.
                player[indexPlayer].current_score_visible = 6;

            }
            else if ((int)(partial_sum * 10) % 10 == 0 && partial_sum <= 5)
            {
                player[indexPlayer].current_score_visible = 6;
            }
            else if ((int)(partial_sum * 10) % 10 == 0 && partial_sum == 6 && MinValoreMatta == 0.5)
            {
                player[indexPlayer].current_score_visible = 6.5f;
            }
            else
            {
                player[indexPlayer].current_score_visible = 6.5f;
            }
        }
    }

    /// <summary>
    /// Settles one player against the Banco. A Banco total of 0 pays the bet, doubled against a
    /// two-card 7.5. A two-card 7.5 Banco collects double, or single when the player also has one.
    /// A player's two-card 7.5 alone collects double. Otherwise ties go to the Banco: both at 6
    /// means the player pays the bet.
    /// </summary>
    void RegolaBilancioBancoVs(int withPlayer)
    {
        if (player[Banco].current_score_total == 0) // sballo del banco
        {
            if (player[withPlayer].Ha7mezzoReale)
            {
                StartCoroutine(PayBet(Banco, withPlayer, 2, player[withPlayer].bet));
            }
            else
            {
                StartCoroutine(PayBet(Banco, withPlayer, 1, player[withPlayer].bet));
            }
        }
        else if (player[Banco].Ha7mezzoReale) // Banco ha 7 e mezzo
        {
            if (player[withPlayer].Ha7mezzoReale)
            {
                StartCoroutine(PayBet(withPlayer, Banco, 1, player[withPlayer].bet));
            }
            else
            {
                StartCoroutine(PayBet(withPlayer, Banco, 2, player[withPlayer].bet));
            }
        }
        else if (player[withPlayer].Ha7mezzoReale) // solo il giocatore ha 7 e mezzo
        {
            StartCoroutine(PayBet(Banco, withPlayer, 2, player[withPlayer].bet));
        }
        else if (player[Banco].current_score_total >= player[withPlayer].current_score_total)
        {
            StartCoroutine(PayBet(withPlayer, Banco, 1, player[withPlayer].bet));
        }
        else
        {
            StartCoroutine(PayBet(Banco, withPlayer, 1, player[withPlayer].bet));
        }
    }


    IEnumerator FacciamoIContiDellaMano()
    {
        // Settles the hand in three passes over the non-Banco seats, which are all entries but the
        // last: reveal, pay, then clear.
        HighlightPlayer(-1);
        // scoprire tutti
        for (int i = 0; i < (NumSittingPlayers - 1); i++)
        {
            // Hands with a positive total are revealed when the Banco has points, or when the
            // covered card is the matta.
            if (player[PointerPlayers[i]].current_score_total > 0 &&
                (player[Banco].current_score_total > 0
                        ||
                 player[PointerPlayers[i]].hand[0].index_to_deck == settings_matta_index))
            {
                flipCoveredCardForPlayer(PointerPlayers[i], true);
                deck[player[PointerPlayers[i]].hand[0].index_to_deck].played = true;
                pointTags[PointerPlayers[i]].updatePoints(player[PointerPlayers[i]].current_score_total, 0);
                while (areItemsAnimating())
                {
                    yield return new WaitForSeconds(HoldTime);
                }
            }
        }

        // sfido tutti
        for (int i = 0; i < (NumSittingPlayers - 1); i++)
        {
			// Seats with a total of 0 are skipped, so nothing is paid twice for a seat already
			// settled.
			if (player[PointerPlayers[i]].current_score_total > 0)
			{
				RegolaBilancioBancoVs(PointerPlayers[i]);
			}
            while (gameView.showingPlayerMessage || areItemsAnimating())
            {
                yield return new WaitForSeconds(HoldTime);
            }
        }

        // eliminare tutti
        for (int i = 0; i < NumSittingPlayers; i++)
        {
            // This last pass includes the Banco and returns every remaining hand under the pile.
            if (player[PointerPlayers[i]].num_cards_in_hand > 0)
            {
                CardsToEvacuationPointForPlayer(PointerPlayers[i]);
                player[PointerPlayers[i]].initPlayer(false);
                pointTags[PointerPlayers[i]].updatePoints(0, 0);
                while (areItemsAnimating())
                {
                    yield return new WaitForSeconds(HoldTime);
                }
            }
        }

        // loop again
        EndMano();
    }
    
    /// <summary>
    /// Hides every seat object, clears bets and score tags, and removes both highlights and the
    /// controls.
    /// </summary>
    void resetView()
    {

        HighlightBanco(-1);
        HighlightPlayer(-1);
        for (int i = 0; i < NumPlayers; i++)
        {
            playersHighlights[i].gameObject.SetActive(false);
            playersInfos[i].gameObject.SetActive(false);
            playersBudgets[i].gameObject.SetActive(false);
            coinsPiles[i].updateCoins(-1, 0, 0, "");
            pointTags[i].updatePoints(0,0);
        }
        showPlayerControls(false);
    }

    /// <summary>
    /// Clears every seat, then shows highlight, name and budget for sitting seats only; seat 0's
    /// name stays hidden.
    /// </summary>
    void Apparecchia()
    {

        for (int i = 0; i < NumPlayers; i++)
        {
            playersHighlights[i].gameObject.SetActive(false);
            playersInfos[i].gameObject.SetActive(false);
            playersBudgets[i].gameObject.SetActive(false);
            coinsPiles[i].updateCoins(-1, 0, 0, "");
            pointTags[i].updatePoints(0, 0);
        }

        for (int i = 0; i < NumPlayers; i++)
        {
            if (player[i].status == PlayerModel.playerStatus.playerStatusSitting)
            {
                playersHighlights[i].gameObject.SetActive(true);
                playersInfos[i].gameObject.SetActive(true);
                playersBudgets[i].gameObject.SetActive(true);
            }
        }
        playersInfos[0].gameObject.SetActive(false);
        // The counter reads hand number over hand limit, such as 3/10, or 3/0 for an unlimited
        // game.
        gameView.currentTurn.text = string.Empty + Mano + "/" + numHands;
    }

    void turnNumber(int numTurn)
    {
    }

    public void LeaveScoreView()
    {
        // Only the multiplayer server reports the completed game to the multiplayer support.
        if (myMultiplayerSupport.iAmInMultiplayer && myMultiplayerSupport.iAmInDLJMP && myMultiplayerSupport.iAmServer)
        {
            StartCoroutine(myMultiplayerSupport.renravikMPgameCompleted());
        }
        uiManager.ShowWinnerView(true, player[0].budget - startingBudget, myStats.played);
    }

    public void LeaveWinnerView()
    {
        // Reports the finished game for seat 0 and deletes the saved hand, so the next start
        // offers no continue.
        myStats.assessAndReportGameEndedForPlayer(player[0], player[0].budget - startingBudget, uiManager.deckName(settings_deck_index), false);
        uiManager.ShowMainMenuSilently();
        uiManager.ShowScoreView(false, null, null, 0, 0f, "", 0f, 0, 0);
        uiManager.ShowWinnerView(false, 0f, 0);
        deleteGameStatus();
    }

// MULTIPLAYER METHODS
	public bool compareMyRulesToOpponent( RulesBundle oRules )
	{
		return true;
	}

// AI METHODS
	void AIinit()
	{
		// Rows are AI levels; columns 2 and 3 tune non-Banco play through
		// ChooseTacticsForGenericPlayer and column 4 tunes Banco play. For example, row 3 gives a
		// risk limit of 0.8, a minimum bet factor of 0.7 and a Banco risk limit of 2.1.
		AIsP[0, 0] = 0; AIsP[0, 1] = 0; AIsP[0, 2] = 0; AIsP[0, 3] = 0; AIsP[0, 4] = 0; AIsP[0, 5] = 0;
		AIsP[1, 0] = 0; AIsP[1, 1] = 0; AIsP[1, 2] = 0; AIsP[1, 3] = 0; AIsP[1, 4] = 0; AIsP[1, 5] = 0;
		AIsP[2, 0] = 0; AIsP[2, 1] = 0; AIsP[2, 2] = 0.7f; AIsP[2, 3] = 0.6f; AIsP[2, 4] = 0.7f; AIsP[2, 5] = 0;
		AIsP[3, 0] = 0; AIsP[3, 1] = 0; AIsP[3, 2] = 0.8f; AIsP[3, 3] = 0.7f; AIsP[3, 4] = 2.1f; AIsP[3, 5] = 0;
		AIsP[4, 0] = 0; AIsP[4, 1] = 0; AIsP[4, 2] = 0.9f; AIsP[4, 3] = 0.8f; AIsP[4, 4] = 3.0f; AIsP[4, 5] = 0;
		AIsP[5, 0] = 0; AIsP[5, 1] = 0; AIsP[5, 2] = 0.9f; AIsP[5, 3] = 0.8f; AIsP[5, 4] = 3.0f; AIsP[5, 5] = 0;
	}

	/// <summary>
	/// Estimates the chance that the next card busts the seat at PointerPlayers index
	/// ThePointingPlayer; callers pass ActivePlayer. It counts the candidate cards the seat cannot
	/// see and, when earlier seats show face-up cards, weighs draw orders by how many cards would
	/// push those seats over 7.
	/// </summary>
	float CalcBustProbabilityFor(int ThePointingPlayer)
	{
		int bustingCards = 0;
		float probability = 0;
		int hisIndex = PointerPlayers[ThePointingPlayer];
		float scoreHand = 0;
		int N_cardsInDeckToPick = 0;
        int bustingUnknownCards = 0;
        int N_dorso = 0;
        int bustingBackCards = 0;
        int seenCards = 0;
        int N_unFavorevoli = 0;
        int earlierSeatsShowingCards = 0;
        int[] overSevenCards = new int[NumPlayers];
        int faceUpMattaSeat = -1;
        float[] faceUpSums = new float[NumPlayers];
        int candidateCards;
        int overSeven1, overSeven2, overSeven3, overSeven4, overSeven5;
        int drawOrders1, drawOrders2, drawOrders3, drawOrders4, drawOrders5;
        int laterDrawOrders1, laterDrawOrders2, laterDrawOrders3, laterDrawOrders4, laterDrawOrders5;
        int bustingOrders, allOrders;

        // N_unFavorevoli counts non-Banco seats holding cards short of 7.5, plus the Banco when
        // the evaluating seat is not the Banco.
        for (int k = 0; k < NumSittingPlayers - 1; k++)
        {
            if (player[PointerPlayers[k]].num_cards_in_hand > 0 &&
                player[PointerPlayers[k]].current_score_total != 7.5)
            {
                N_unFavorevoli = N_unFavorevoli + 1;
            }
            if (player[PointerPlayers[k]].num_cards_in_hand > 1)
            {
                if (player[PointerPlayers[k]].current_score_total == 7.5)
                {
                    seenCards = seenCards + player[PointerPlayers[k]].num_cards_in_hand;
                }
                else
                {
                    seenCards = seenCards + player[PointerPlayers[k]].num_cards_in_hand - 1;
                }
            }
        }
        // gioca banco
        if (hisIndex != Banco)
        {
            N_unFavorevoli = N_unFavorevoli + 1;
        }
        else
        {
            seenCards = seenCards + player[hisIndex].num_cards_in_hand;
        }
        // Counts earlier seats in turn order that show face-up cards and are not at 7.5; when
        // there are none, the simple ratio below is used.
        for (int k = 0; k < ActivePlayer; k++)
        {
            if (player[PointerPlayers[k]].num_cards_in_hand > 1 &&
                player[PointerPlayers[k]].current_score_total != 7.5)
            {
                earlierSeatsShowingCards = earlierSeatsShowingCards + 1;
            }
        }
        // Candidate pools exclude the seat's own covered card: N_cardsInDeckToPick counts unplayed
        // cards, N_dorso counts face-down ones.
        for (int k = 0; k < 40; k++)
        {
            if ((deck[k].played == false) && (k != player[hisIndex].hand[0].index_to_deck))
            {
                N_cardsInDeckToPick = N_cardsInDeckToPick + 1;
            }
            if ((deck[k].dorso == true) && (k != player[hisIndex].hand[0].index_to_deck))
            {
                N_dorso = N_dorso + 1;
            }
        }
        // With the matta in hand, scoreHand leaves it out and the bust tests add MinValoreMatta
        // instead; otherwise the current total is used as it is.
        if (ThereIsMatta == hisIndex) // ce' matta in mano
        {
            for (int k = 0; k < player[hisIndex].num_cards_in_hand; k++)
            {
                if (CardScoreValue(player[hisIndex].hand[k].index_to_deck) != MATTA_VALUE)
                {
                    scoreHand = scoreHand + CardScoreValue(player[hisIndex].hand[k].index_to_deck);
                }
            }
        }
        else
        {
            scoreHand = player[hisIndex].current_score_total;
        }
        if (earlierSeatsShowingCards == 0)
        {
            // The unplayed pool is used when it is larger than N_unFavorevoli; otherwise the
            // face-down pool is.
            if ((N_cardsInDeckToPick) > N_unFavorevoli)
            {
                for (int k = 0; k < 40; k++)
                {
                    if ((!deck[k].played) && (k != player[hisIndex].hand[0].index_to_deck))
                    {
                        if (CardScoreValue(k) != MATTA_VALUE) // no matta
                        {
                            if (ThereIsMatta == hisIndex) // se c'è la matta
                            {
                                if ((scoreHand + CardScoreValue(k) + MinValoreMatta) > 7.5)
                                {
                                    bustingUnknownCards = bustingUnknownCards + 1;
                                }
                            }
                            else
                            {
                                if ((CardScoreValue(k) + player[hisIndex].current_score_total) > 7.5)
                                {
                                    bustingUnknownCards = bustingUnknownCards + 1;
                                }
                            }
                        }
                        else
                        {
                            if (player[hisIndex].current_score_total == 7 && MinValoreMatta == 1)
                            {
                                bustingUnknownCards = bustingUnknownCards + 1;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int k = 0; k < 40; k++)
                {
                    if (deck[k].dorso == true && k != player[hisIndex].hand[0].index_to_deck)
                    {
                        if (CardScoreValue(k) != MATTA_VALUE)
                        {
                            if (ThereIsMatta == hisIndex)
                            {
                                if ((scoreHand + CardScoreValue(k) + MinValoreMatta) > 7.5)
                                {
                                    bustingBackCards = bustingBackCards + 1;
                                }
                            }
                            else
                            {
                                if ((CardScoreValue(k) + player[hisIndex].current_score_total) > 7.5)
                                {
                                    bustingBackCards = bustingBackCards + 1;
                                }
                            }
                        }
                        else
                        {
                            if (player[hisIndex].current_score_total == 7 && MinValoreMatta == 1)
                            {
                                bustingBackCards = bustingBackCards + 1;
                            }
                        }
                    }
                }
            }
            // Bust share of the pool: with a total of 5 and 30 candidates of which 18 are worth 3
            // to 7, the result is 18/30 = 0.6.
            if ((N_cardsInDeckToPick) > N_unFavorevoli)
            {
                probability = (float)bustingUnknownCards / N_cardsInDeckToPick;
            }
            else
            {
                probability = (float)bustingBackCards / N_dorso;
            }
        }
        else
        {
            // Per earlier seat, faceUpSums holds its face-up sum without the matta and
            // overSevenCards will count candidate cards that push that sum over 7.
            for (int k = 0; k < NumPlayers; k++)
            {
                overSevenCards[k] = 0;
                faceUpSums[k] = 0;
            }
            for (int k = 0; k < ThePointingPlayer; k++)
            {
                if (player[PointerPlayers[k]].num_cards_in_hand > 1 &&
                     player[PointerPlayers[k]].current_score_total != 7.5)
                {
                    for (int j = 1; j < player[PointerPlayers[k]].num_cards_in_hand; j++)
                    {
                        if (CardScoreValue(player[PointerPlayers[k]].hand[j].index_to_deck) != MATTA_VALUE)
                        {
                            faceUpSums[k] = faceUpSums[k] +
                                CardScoreValue(player[PointerPlayers[k]].hand[j].index_to_deck);
                        }
                        else
                        {
                            faceUpMattaSeat = PointerPlayers[k];
                        }
                    }
                }
            }
            // The same pool choice as the simple case, here kept in candidateCards for the
            // formulas below.
            if (N_cardsInDeckToPick - N_unFavorevoli > 0)
            {
                candidateCards = N_cardsInDeckToPick;
                for (int k = 0; k < 40; k++)
                {
                    if ( (deck[k].played == false) && (k != player[hisIndex].hand[0].index_to_deck) )
                    {
                        for (int j = 0; j < ThePointingPlayer; j++)
                        {
                            if (CardScoreValue(k) != MATTA_VALUE)
                            {
                                if (PointerPlayers[j] != faceUpMattaSeat)
                                {
                                    if ((faceUpSums[j] + CardScoreValue(k)) > 7)
                                    {
                                        overSevenCards[j] = overSevenCards[j] + 1;
                                    }
                                }
                                else
                                {
                                    if ((faceUpSums[j] + MinValoreMatta + CardScoreValue(k)) > 7)
                                    {
                                        overSevenCards[j] = overSevenCards[j] + 1;
                                    }
                                }
                            }
                            else
                            {
                                if (player[PointerPlayers[j]].current_score_total == 7 &&
                                        MinValoreMatta == 1)
                                {
                                    overSevenCards[j] = overSevenCards[j] + 1;
                                }
                                else if (player[PointerPlayers[j]].current_score_total == 0.5)
                                {
                                    overSevenCards[j] = overSevenCards[j] + 1;
                                }
                            }
                        }
                        if (CardScoreValue(k) != MATTA_VALUE)
                        {
                            if (ThereIsMatta == hisIndex)
                            {
                                if ((scoreHand + CardScoreValue(k) + MinValoreMatta) > 7.5)
                                {
                                    bustingCards = bustingCards + 1;
                                }
                            }
                            else
                            {
                                if ((CardScoreValue(k) + player[hisIndex].current_score_total) > 7.5)
                                {
                                    bustingCards = bustingCards + 1;
                                }
                            }
                        }
                        else
                        {
                            if (player[hisIndex].current_score_total == 7 &&
                                    MinValoreMatta == 1)
                            {
                                bustingCards = bustingCards + 1;
                            }
                        }
                    }
                }
            }
            else
            {
                candidateCards = N_dorso;
                for (int k = 0; k < 40; k++)
                {
                    if (deck[k].dorso == true && k != player[hisIndex].hand[0].index_to_deck)
                    {
                        for (int j = 0; j < ThePointingPlayer; j++)
                        {
                            if (CardScoreValue(k) != MATTA_VALUE)
                            {
                                if (PointerPlayers[j] != faceUpMattaSeat)
                                {
                                    if ((faceUpSums[j] + CardScoreValue(k)) > 7)
                                    {
                                        overSevenCards[j] = overSevenCards[j] + 1;
                                    }
                                }
                                else
                                {
                                    if ((faceUpSums[j] + MinValoreMatta + CardScoreValue(k)) > 7)
                                    {
                                        overSevenCards[j] = overSevenCards[j] + 1;
                                    }
                                }
                            }
                            else
                            {
                                if (player[PointerPlayers[j]].current_score_total == 7 && MinValoreMatta == 1)
                                {
                                    overSevenCards[j] = overSevenCards[j] + 1;
                                }
                                else if (player[PointerPlayers[j]].current_score_total == 0.5)
                                {
                                    overSevenCards[j] = overSevenCards[j] + 1;
                                }
                            }
                        }
                        if (CardScoreValue(k) != MATTA_VALUE)
                        {
                            if (ThereIsMatta == hisIndex)
                            {
                                if ((scoreHand + CardScoreValue(k) + MinValoreMatta) > 7.5)
                                {
                                    bustingCards = bustingCards + 1;
                                }
                            }
                            else
                            {
                                if ((CardScoreValue(k) + player[hisIndex].current_score_total) > 7.5)
                                {
                                    bustingCards = bustingCards + 1;
                                }
                            }
                        }
                        else
                        {
                            if (player[PointerPlayers[ActivePlayer]].current_score_total == 7 && MinValoreMatta == 1)
                            {
                                bustingCards = bustingCards + 1;
                            }
                        }
                    }
                }
            }
            // find which chosen card is more dangerous ---------------------->>>>>
            int tempValue = 0;
            // Sorts the counts in descending order so the first five entries, used below, start
            // with the seat most likely to be pushed over 7.
            for (int k = 0; k < NumPlayers - 1; k++)
            {
                for (int j = k + 1; j < NumPlayers; j++)
                {
                    if (overSevenCards[k] < overSevenCards[j])
                    {
                        tempValue = overSevenCards[k];
                        overSevenCards[k] = overSevenCards[j];
                        overSevenCards[j] = tempValue;
                    }
                }
            }
            overSeven1 = overSevenCards[0];
            overSeven2 = overSevenCards[1];
            overSeven3 = overSevenCards[2];
            overSeven4 = overSevenCards[3];
            overSeven5 = overSevenCards[4];

            // The drawOrders and laterDrawOrders terms are products of falling factors of
            // candidateCards, each reduced by the over-7 counts of the seats ahead in the sorted
            // list.
            drawOrders1 = (candidateCards - 1) * (candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4);

            drawOrders2 = drawOrders1 - (overSeven1 - 1) * (candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4);

            drawOrders3 = drawOrders2 - (overSeven2 - 1) * ((candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4) - (overSeven1 - 2) * (candidateCards - 3) * (candidateCards - 4));

            drawOrders4 = drawOrders3 - (overSeven3 - 1) * ((candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4) - (overSeven1 - 2) * (candidateCards - 3) * (candidateCards - 4)
                - (overSeven2 - 2) * ((candidateCards - 3) * (candidateCards - 4) - (overSeven1 - 3) * (candidateCards - 4)));

            drawOrders5 = drawOrders4 - (overSeven4 - 1) * ((candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4) - (overSeven1 - 2) * (candidateCards - 3) * (candidateCards - 4)
                - (overSeven2 - 2) * ((candidateCards - 3) * (candidateCards - 4) - (overSeven1 - 3) * (candidateCards - 4))
                - (overSeven3 - 2) * ((candidateCards - 3) * (candidateCards - 4) - (overSeven1 - 3) * (candidateCards - 4) - (overSeven2 - 3) * (candidateCards - 4 - (overSeven1 - 4))));

            laterDrawOrders1 = (candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4) * (candidateCards - 5);

            laterDrawOrders2 = laterDrawOrders1 - (overSeven1 - 2) * (candidateCards - 3) * (candidateCards - 4) * (candidateCards - 5);

            laterDrawOrders3 = laterDrawOrders2 - (overSeven2 - 2) * ((candidateCards - 3) * (candidateCards - 4) * (candidateCards - 5) - (overSeven1 - 3) * (candidateCards - 4) * (candidateCards - 5));

            laterDrawOrders4 = laterDrawOrders3 - (overSeven3 - 2) * ((candidateCards - 3) * (candidateCards - 4) * (candidateCards - 5) - (overSeven1 - 3) * (candidateCards - 4) * (candidateCards - 5)
                - (overSeven2 - 3) * ((candidateCards - 4) * (candidateCards - 5) - (overSeven1 - 4) * (candidateCards - 5)));

            laterDrawOrders5 = laterDrawOrders4 - (overSeven4 - 2) * ((candidateCards - 3) * (candidateCards - 4) * (candidateCards - 5) - (overSeven1 - 3) * (candidateCards - 4) * (candidateCards - 5)
                - (overSeven2 - 3) * ((candidateCards - 4) * (candidateCards - 5) - (overSeven1 - 4) * (candidateCards - 5))
                - (overSeven3 - 3) * ((candidateCards - 4) * (candidateCards - 5) - (overSeven1 - 4) * (candidateCards - 5) - (overSeven2 - 4) * (candidateCards - 5 - (overSeven1 - 5))));

            // bustingOrders weights the busting cards by the later draw orders and allOrders
            // counts all draw orders with the over-7 discounts; their quotient is the result.
            bustingOrders = bustingCards * ((candidateCards - 1) * (candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4) * (candidateCards - 5)
                - (overSeven1 - 1) * laterDrawOrders1 - (overSeven2 - 1) * laterDrawOrders2 - (overSeven3 - 1) * laterDrawOrders3
                - (overSeven4 - 1) * laterDrawOrders4 - (overSeven5 - 1) * laterDrawOrders5);

            allOrders = (candidateCards - 5) * (candidateCards * (candidateCards - 1) * (candidateCards - 2) * (candidateCards - 3) * (candidateCards - 4)
                - overSeven1 * drawOrders1 - overSeven2 * drawOrders2 - overSeven3 * drawOrders3
                - overSeven4 * drawOrders4 - overSeven5 * drawOrders5);
            probability = (float)bustingOrders / allOrders;
        }
        return probability;
    }

	/// <summary>
	/// The banco draws when the player bets it expects to win are a large enough share of the bets
	/// at stake. totalStake is the total at stake, with seven and a half reale counted double.
	/// stakeShowingAtLeastBanco and stakeLikelyAhead collect the bets the banco should beat.
	/// </summary>
	bool ChooseTacticsForBanco()
	{
		// Branches run in order: no other seat means stand; a lone covered matta means draw; a
		// total of 7 with nobody at 7.5 means stand; a lone covered 0.5 means draw; exactly one
		// seat holding cards while someone shows 7.5 means draw; otherwise the stake comparison
		// below decides.
		bool returnValue = false; // non chiede carta
		bool openPlayerFound = false;
        bool someoneGot7andHalf = false;
		float stakeLikelyAhead = 0;
		float stakeShowingAtLeastBanco = 0;
		float totalStake = 0;
        float stakeToBeat = 0;
		int somebodyTookCards = 0;
		// The Banco is the last entry, so the other seats are the first NumSittingPlayers - 1
		// entries.
		openPlayerFound = ( NumSittingPlayers-1 ) > 0;
        if (openPlayerFound)
        {
            for (int k = 0; k < (NumSittingPlayers-1); k++)
            {
                if (player[PointerPlayers[k]].current_score_total == 7.5)
                {
                    someoneGot7andHalf = true;
                }
				if ( player[PointerPlayers[k]].num_cards_in_hand > 0 && PointerPlayers[k] != Banco )
				{
					somebodyTookCards = somebodyTookCards + 1;
				}
            }
        }
        if (!openPlayerFound)
        {
            returnValue = false;
        }
        else if (player[Banco].num_cards_in_hand == 1 &&
                     CardScoreValue(player[Banco].hand[0].index_to_deck) == MATTA_VALUE) // ha la matta coperta
        {
            returnValue = true;
        }
        else if (player[Banco].current_score_total == 7  && !someoneGot7andHalf)
        {
            returnValue = false; // ha sette
        }
        else if (player[Banco].num_cards_in_hand == 1 &&
                    CardScoreValue(player[Banco].hand[0].index_to_deck) == 0.5) // ha il Re coperto
        {
            returnValue = true;
        }
		else if ( somebodyTookCards == 1 && someoneGot7andHalf )
		{
			returnValue = true;
		}
        else
        {
            for (int k = 0; k < (NumSittingPlayers-1); k++)
            {
				if ( player[PointerPlayers[k]].num_cards_in_hand > 0 )
				{
					if (player[PointerPlayers[k]].Ha7mezzoReale)
					{
						totalStake =
							totalStake + (2 * player[PointerPlayers[k]].bet);
					}
					else
					{
						totalStake =
							totalStake + player[PointerPlayers[k]].bet;
					}
					if (player[PointerPlayers[k]].current_score_visible >= player[Banco].current_score_total)
					{
						if (player[PointerPlayers[k]].Ha7mezzoReale)
						{
							stakeShowingAtLeastBanco =
								stakeShowingAtLeastBanco + (2 * player[PointerPlayers[k]].bet);
						}
						else
						{
							stakeShowingAtLeastBanco =
								stakeShowingAtLeastBanco + player[PointerPlayers[k]].bet;
						}
					}
					else if ((player[Banco].current_score_total - player[PointerPlayers[k]].current_score_visible) < 3
									&& player[Banco].current_score_total > player[PointerPlayers[k]].current_score_visible
									&& player[PointerPlayers[k]].num_cards_in_hand > 1
									&& player[PointerPlayers[k]].bet <= (minBet + (maxBet - minBet) * 2 / 5))
					{
						// A two-card-or-more seat showing up to 3 points below the Banco with a
						// small bet counts as likely ahead; with minBet 5 and maxBet 50 a bet of
						// at most 23 is small.
						stakeLikelyAhead =
							stakeLikelyAhead + player[PointerPlayers[k]].bet;
					}
					else if ((player[PointerPlayers[k]].num_cards_in_hand == 1)
									&& (player[PointerPlayers[k]].bet >= 0.7 * maxBet)
									&& (player[Banco].current_score_total < 6))
					{
						stakeLikelyAhead =
							stakeLikelyAhead + player[PointerPlayers[k]].bet;
					}
					else if ((player[PointerPlayers[k]].num_cards_in_hand == 1)
									&& (player[PointerPlayers[k]].bet >= 0.5 * maxBet)
									&& (player[PointerPlayers[k]].bet < 0.8 * maxBet)
									&& (player[Banco].current_score_total <= 4))
					{
						stakeLikelyAhead =
							stakeLikelyAhead + player[PointerPlayers[k]].bet;
					}
					else if ((player[PointerPlayers[k]].num_cards_in_hand == 2)
									&& (player[PointerPlayers[k]].bet >= 0.9 * maxBet)
									&& (player[PointerPlayers[k]].current_score_visible <= 3)
									&& (player[Banco].current_score_total < 7) && !deck[settings_matta_index].played
									&& (CardScoreValue(player[Banco].hand[0].index_to_deck) != MATTA_VALUE))
					{
						stakeLikelyAhead =
							stakeLikelyAhead + player[PointerPlayers[k]].bet;
					}
					else if ((player[PointerPlayers[k]].num_cards_in_hand == 1)
									&& (player[PointerPlayers[k]].bet <= 0.5 * maxBet)
									&& (player[Banco].current_score_total < 5))
					{
						stakeLikelyAhead =
							stakeLikelyAhead + player[PointerPlayers[k]].bet;
					}
				}
            }

            // calcolo delle probabilità che tutti i giocatori non abbiano un punteggio compreso tra
            // quello del banco e 7.5
            stakeToBeat = stakeShowingAtLeastBanco + stakeLikelyAhead;
            // Example: bets of 10, 20 and 30 with the Banco at 5. A seat showing 6 adds 10 to the
            // stake to beat, a two-card seat showing 4 with bet 20 adds 20, and a one-card seat
            // betting 30 matches no rule. That gives 30 of 60, a ratio of 0.5, not above 0.5, so
            // the Banco stands.
            if (stakeToBeat == totalStake)
            {
                returnValue = true;
            }
            else if ((stakeToBeat / totalStake) > 0.5)
            {
				// Between one half and all of the stake, each AI level sets its own bar, from a
				// plain 0.75 ratio to a bust-probability test.
				if ( player[Banco].ai_index == PlayerModel.aiIndex.ai_index_PAVIDO )
				{
					if ( (stakeToBeat / totalStake > 0.75) && (player[Banco].current_score_total <= 5) )
					{
						returnValue = true;
					}
				}
				else if (player[Banco].ai_index == PlayerModel.aiIndex.ai_index_SCHEMATICO)
                {
                    if ( (stakeToBeat / totalStake) > 0.75)
                    {
                        returnValue = true;
                    }
                }
                else if (player[Banco].ai_index == PlayerModel.aiIndex.ai_index_RAGIONIERE ||
                         player[Banco].ai_index == PlayerModel.aiIndex.ai_index_SMALIZIATO ||
                         player[Banco].ai_index == PlayerModel.aiIndex.ai_index_AVVENTATO)
                {
                    // Uses the Banco risk limit in column 4; for example a limit of 3.0 and a
                    // ratio of 0.8 give a boundary of 0.72, so the Banco draws if its bust
                    // probability is below 0.72.
                    float riskLimit = AIsP[(int)player[Banco].ai_index, 4];
                    float bustProbability = CalcBustProbabilityFor(ActivePlayer);
                    float bustRiskBoundary = CalcBustRiskBoundaryForBanco(stakeToBeat / totalStake, riskLimit);
                    if (bustProbability < bustRiskBoundary)
                    {
                        returnValue = true;
                    }
                }
                else if (player[PointerPlayers[ActivePlayer]].ai_index == PlayerModel.aiIndex.ai_index_DOCTOR)
                {
					// This level reads the actual next card in the pile and draws only when it
					// would not bust.
					float scoreNextCard = CardScoreValue(deck_pointer[top_index]);
					if ( player[Banco].current_score_total + scoreNextCard <= 7.5 )
					{
						returnValue = true;
					}
				}
            }
        }
		return returnValue;
	}

	/// <summary>
	/// Decides for an AI seat and turns the choice into a stay or draw through playerAction,
	/// carrying the seat's current bet.
	/// </summary>
	void AI_Evaluation(int indexPlayer) // come CPU__handEvaluation();
	{
		if ( indexPlayer < 0 ) return;
		bool choice = false;
        // On the seat's first decision no total has been computed yet for the single dealt card.
        if (player[indexPlayer].num_cards_in_hand == 1)
        {
            calculateScoreTotalForPlayer(indexPlayer);
        }
        if (indexPlayer == Banco)
        {
            choice = ChooseTacticsForBanco();
        }
        else
        {
            choice = ChooseTacticsForGenericPlayer();
        }
        // comunico la decisione
        if (choice == false) // non chiede carta al mezzo
        {
            StartCoroutine(playerAction(indexPlayer, playerActionType.STA, player[indexPlayer].bet));
        }
        else             // chiede una carta al mazzo
        {
            StartCoroutine(playerAction(indexPlayer, playerActionType.CARD, player[indexPlayer].bet));
		}
	}

	/// <summary>
	/// Picks a first bet from the covered card. With maxBet 50: the matta bets 50, a card worth 6
	/// or more bets 25 or 30, a 0.5 card 15 or 20, and anything else 5 or 10.
	/// </summary>
	float BetFear()
	{
        int heIndex = PointerPlayers[ActivePlayer];
        float Scommessa;
        if (CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE)
        {
            Scommessa = maxBet;
        }
        else if (CardScoreValue(player[heIndex].hand[0].index_to_deck) >= 6)
        {
            Scommessa = (UnityEngine.Random.Range(5, 7) * 0.1f) * maxBet;
        }
        else if (CardScoreValue(player[heIndex].hand[0].index_to_deck) < 1)
        {
            Scommessa = (UnityEngine.Random.Range(3, 5) * 0.1f) * maxBet;
        }
        else
        {
            Scommessa = (UnityEngine.Random.Range(1, 3) * 0.1f) * maxBet;
        }
        return Scommessa;
    }

    /// <summary>
    /// Picks a first bet from the current total. With maxBet 50: a total of 7 bets 40 or 45, a
    /// total of 6 or 0.5 bets 30 or 35, a total of 1 bets 20 or 25, and any other total 10 or 15.
    /// </summary>
    float BetSchematic()
    {
        int heIndex = PointerPlayers[ActivePlayer];
        float Scommessa;
        if (player[heIndex].current_score_total == 7)
        {
            Scommessa = (UnityEngine.Random.Range(8, 10) * 0.1f) * maxBet;
        }
        else if (player[heIndex].current_score_total == 6 ||
                   player[heIndex].current_score_total == 0.5)
        {
            Scommessa = (UnityEngine.Random.Range(6, 8) * 0.1f) * maxBet;
        }
        else if (player[heIndex].current_score_total == 1)
        {
            Scommessa = (UnityEngine.Random.Range(4, 6) * 0.1f) * maxBet;
        }
        else
        {
            Scommessa = (UnityEngine.Random.Range(2, 4) * 0.1f) * maxBet;
        }
        return Scommessa;
    }

    /// <summary>
    /// Picks a first bet knowing the next card in the pile and, when standing, the Banco's covered
    /// card. A covered matta with a 0.5 next bets the maximum.
    /// </summary>
    float BetPeeking(float ScoreNextCard, bool ChiedeCarta)
    {
        int heIndex = PointerPlayers[ActivePlayer];
        float Scommessa = 0f;
        float scoreNow = player[heIndex].current_score_total;
        float scoreWithNextCard = player[heIndex].current_score_total + ScoreNextCard;
        if (CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE &&
                ScoreNextCard == 0.5f)
        {
            Scommessa = maxBet;
        }
        else if (CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE &&
                    ScoreNextCard != 0.5f)
        {
            Scommessa = (maxBet / 10) * UnityEngine.Random.Range(8, 10);
        }
        else if (!ChiedeCarta)
        {
            if (scoreNow >= 6)
            {
                // Standing on 6 or more bets high when the Banco's covered card is above 1, at
                // most 6 and below the score, middling against a Banco card of at most 1, and
                // lower when that card reaches the score.
                if (CardScoreValue(player[Banco].hand[0].index_to_deck) > 1 &&
                    CardScoreValue(player[Banco].hand[0].index_to_deck) <= 6 &&
                    scoreNow > CardScoreValue(player[Banco].hand[0].index_to_deck))
                {
                    Scommessa = (maxBet / 10) * UnityEngine.Random.Range(8, 10);
                }
                else if (CardScoreValue(player[Banco].hand[0].index_to_deck) <= 1)
                {
                    Scommessa = (maxBet / 10) * UnityEngine.Random.Range(5, 8);
                }
                else if (CardScoreValue(player[Banco].hand[0].index_to_deck) >= scoreNow)
                {
                    Scommessa = (maxBet / 10) * UnityEngine.Random.Range(5, 7);
                }
            }
            else
            {
                Scommessa = (maxBet / 10) * UnityEngine.Random.Range(2, 3);
            }
        }
        else if (ChiedeCarta && scoreWithNextCard >= 6 && scoreWithNextCard <= 7.5)
        {
            // Drawing into 6 to 7.5 bets more for lower current totals: with maxBet 50 and a total
            // of 2, the bet is 50 × 0.7 = 35.
            Scommessa = maxBet * (-0.2f * player[heIndex].current_score_total + 1.1f);
        }
        else if (ChiedeCarta && scoreWithNextCard < 6 && scoreNow == 0.5f)
        {
            Scommessa = (maxBet / 10) * UnityEngine.Random.Range(4, 6);
        }
        else if (ChiedeCarta && scoreWithNextCard < 6)
        {
            Scommessa = (maxBet / 10) * UnityEngine.Random.Range(2, 4);
        }
        else if (ChiedeCarta && scoreWithNextCard < 6 && scoreNow == 0.5f)
        {
            Scommessa = (maxBet / 10) * UnityEngine.Random.Range(2, 4);
        }
        else if (ChiedeCarta && scoreWithNextCard > 7.5)
        {
            // A next card that would bust bets a tenth of maxBet, since Range(1, 2) returns 1.
            Scommessa = (maxBet / 10) * UnityEngine.Random.Range(1, 2);
        }
        return Scommessa;
    }

    /// <summary>
    /// Totals below 1 and a covered matta bet the maximum. Otherwise the bet follows a parabola in
    /// the bust probability, scaled by a factor that depends on the total.
    /// </summary>
    float BetPerBustProbability(float BustProbability, float Score, float BustRiskLimit,
                                float MinRelative)
    {
        int heIndex = PointerPlayers[ActivePlayer];
        float Scommessa = 0f;
		if (player[heIndex].current_score_total < 1)
		{
			Scommessa = maxBet;
		}
		else if (CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE)
        {
            Scommessa = maxBet;
        }
        else
        {
            float aQuad;
            float bQuad;
            float cQuad;
            float parabolaBet;
            float factor;
            float limitProb = AskStayBoundary(BustRiskLimit);
            // The parabola gives maxBet at probability 0 and minBet at BustRiskLimit, since a·L² +
            // b·L + c = (max - min) - 2(max - min) + max = min; probabilities at or above
            // limitProb use the value at limitProb.
            aQuad = (maxBet - minBet) / (BustRiskLimit * BustRiskLimit);
            bQuad = -2 * (maxBet - minBet) / BustRiskLimit;
            cQuad = maxBet;
            // The factor is 1 at totals 1 and 7 and MinRelative at 4, as the sine term equals
            // cos((total - 1)·π/3).
            factor = MinRelative
                    + (1 - MinRelative) / 2
                    + ((1 - MinRelative) / 2) * Mathf.Sin(((player[heIndex].current_score_total - 1) * 2 * 3.14f) / 6 + 1.57f);
            if (BustProbability < limitProb)
            {
                // Example: maxBet 50, minBet 5, limit 0.8 and total 4 give limitProb 0.4; a
                // probability of 0.3 gives 70.3125·0.09 - 33.75 + 50 ≈ 22.58, times the factor 0.7
                // ≈ 15.8, which DiscretizeBet rounds up to 20.
                parabolaBet = aQuad * (BustProbability * BustProbability) + bQuad * BustProbability + cQuad;
            }
            else
            {
                parabolaBet = aQuad * (limitProb * limitProb) + bQuad * limitProb + cQuad;
            }
            Scommessa = parabolaBet * factor;
        }
        return Scommessa;
    }

    /// <summary>
    /// Rounds up to the next multiple of minBet and caps at maxBet: with minBet 5, 15.8 becomes 20
    /// and 52 becomes 50.
    /// </summary>
    float DiscretizeBet(float BetValueRough)
    {
        float BetValue;
        float step = minBet;
        BetValue = step * Mathf.Ceil( BetValueRough / step );

        if (BetValue > maxBet)
        {
            BetValue = maxBet;
        }
        return BetValue;
    }


    /// <summary>
    /// The draw threshold falls as the total rises: with a limit of 0.8, a total of 1 gives 0.8, a
    /// total of 4 gives 0.4 and a total of 7 gives 0.
    /// </summary>
    float AskStayBoundary(float BustRiskLimit)
    {
        return (BustRiskLimit / 6) * (7 - player[PointerPlayers[ActivePlayer]].current_score_total);
    }

    /// <summary>
    /// This quadratic gives 1 - riskLimit at Ratio 0 and 1 at Ratio 1. For example, with riskLimit
    /// 2.1 and Ratio 0.5: -0.2 × 0.25 + 2.3 × 0.5 - 1.1 = 0.0.
    /// </summary>
    float CalcBustRiskBoundaryForBanco(float Ratio, float riskLimit)
    {
        // For example, a riskLimit of 3.0 and a Ratio of 0.8 give -2 × 0.64 + 5 × 0.8 - 2 = 0.72.
        return (4-2*riskLimit) * Ratio * Ratio + (3*riskLimit-4) * Ratio + (1-riskLimit);
    }

	/// <summary>
	/// Decides draw or stay for the active non-Banco AI seat and, on its first decision with one
	/// card, also sets its bet, rounded by DiscretizeBet and stored on the PlayerModel.
	/// </summary>
	bool ChooseTacticsForGenericPlayer()
	{
		bool returnValue = false;
        int heIndex = PointerPlayers[ActivePlayer];
        float bustProbability = 0;
		float riskLimit = 0;
		float minBetFactor = 0;
        float Scommessa = 0;
        bool it_is_a_bluff = false;
        bool it_is_a_bluff_RubaRuota = false;

		// This level and the next draw on a lone covered matta or any total below 5 and differ
		// only in how they bet.
		if ( player[heIndex].ai_index == PlayerModel.aiIndex.ai_index_PAVIDO )
		{
            if (player[heIndex].num_cards_in_hand == 1 &&
                    CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE)
            {
                returnValue = true; // chiede carta
            }
            else if (player[heIndex].current_score_total < 5)
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }
            if (player[heIndex].num_cards_in_hand == 1)
            {
                Scommessa = BetFear();
                if (numHands > 0)
                {
                    // Budget capping applies only to games with a hand limit.
                    Scommessa = CheckBetVsBudget(Scommessa);
                }
            }
		}
        else if (player[heIndex].ai_index == PlayerModel.aiIndex.ai_index_SCHEMATICO)
        {
            if (player[heIndex].num_cards_in_hand == 1 &&
                    CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE)
            {
                returnValue = true; // chiede carta
            }
            else if (player[heIndex].current_score_total < 5)
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }
            if (player[heIndex].num_cards_in_hand == 1)
            {
                Scommessa = BetSchematic();
                if (numHands > 0)
                {
                    Scommessa = CheckBetVsBudget(Scommessa);
                }
            }
        }
        else if (player[heIndex].ai_index > PlayerModel.aiIndex.ai_index_SCHEMATICO && player[heIndex].ai_index < PlayerModel.aiIndex.ai_index_DOCTOR)
        {
            // Levels between the two named above and the peeking level read their risk limit and
            // minimum bet factor from AIsP.
            riskLimit = AIsP[(int)player[heIndex].ai_index, 2];
            minBetFactor = AIsP[(int)player[heIndex].ai_index, 3];
            if (player[heIndex].num_cards_in_hand == 1 &&
                CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE)
            {
                returnValue = true;
            }
            else if (player[heIndex].num_cards_in_hand == 1 &&
                     CardScoreValue(player[heIndex].hand[0].index_to_deck) == 0.5)
            {
                // A covered 0.5 always draws; its bet later comes from BetPerBustProbability with
                // probability 0, where a total under 1 returns maxBet.
                returnValue = true;
            }
            else if (player[heIndex].num_cards_in_hand == 1 &&
                     player[heIndex].ai_index == PlayerModel.aiIndex.ai_index_AVVENTATO &&
                    CheckForRandomBluff())
            {
                // A bluff stands on the single card and, below, bets the maximum.
                it_is_a_bluff = true;
                returnValue = false;
            }
            else
            {
                if (player[heIndex].num_cards_in_hand == 1 &&
                    (player[heIndex].ai_index == PlayerModel.aiIndex.ai_index_SMALIZIATO ||
                        player[heIndex].ai_index == PlayerModel.aiIndex.ai_index_AVVENTATO))
                {
                    if (CheckForBluffARuota())
                    {
                        it_is_a_bluff_RubaRuota = true;
                        returnValue = false;
                    }
                    else
                    {
                        bustProbability = CalcBustProbabilityFor(ActivePlayer);
                        float askingStayBoundaryforPlayer = AskStayBoundary(riskLimit);
                        if (bustProbability < askingStayBoundaryforPlayer) // Chiede carta
                        {
                            returnValue = true;
                        }
                    }                            
                }
                else
                {
                    bustProbability = CalcBustProbabilityFor(ActivePlayer);
                    float askingStayBoundaryforPlayer = AskStayBoundary(riskLimit);
                    if (bustProbability < askingStayBoundaryforPlayer) // Chiede carta
                    {
                        returnValue = true;
                    }
                }                        
            }
            // PUNTATA
            if (player[heIndex].num_cards_in_hand == 1)
            {
                // Only the first decision sets a bet; later draws keep the bet already placed.
                if (CardScoreValue(player[heIndex].hand[0].index_to_deck) == MATTA_VALUE)
                {
                    Scommessa = maxBet;
                }
                else if (it_is_a_bluff)
                {
                    Scommessa = maxBet;
                }
                else if (it_is_a_bluff_RubaRuota)
                {
                    Scommessa = maxBet;
                }
                else
                {
                    Scommessa = BetPerBustProbability(bustProbability, player[heIndex].current_score_total, riskLimit, minBetFactor);
                }
                // Only this level caps its bet against its budget.
                if (player[heIndex].ai_index == PlayerModel.aiIndex.ai_index_RAGIONIERE)
                {
                    if (numHands > 0)
                    {
                        Scommessa = CheckBetVsBudget(Scommessa);
                    }
                }
            }
		}
        else if (player[heIndex].ai_index == PlayerModel.aiIndex.ai_index_DOCTOR) // dottore
        {
			// The peeking level reads the real next card from the pile.
			float valueNextCard = CardScoreValue(deck_pointer[top_index]);

			// analisi della mano attuale
			// considerando c'è matta o no
			if ( ThereIsMatta != heIndex ) // non c'è matta
			{
				if ( player[heIndex].current_score_total < 6 )
				{
					if ( valueNextCard != MATTA_VALUE )
					{
						float total = player[heIndex].current_score_total + valueNextCard;
						if ( total <= 7.5 )
						{
							returnValue = true;
						}
						else if ( player[heIndex].current_score_total <= 3 )
						{
							returnValue = true;
						}
					}
					else
					{
						if ( player[heIndex].current_score_total >= 7 && MinValoreMatta == 1 )
						{
							returnValue = false;
						}
						else
						{
							returnValue = true;
                        }
					}
				}
				else
				{
					returnValue = false;
				}
			}
			else // c'è matta
			{
				// With the matta in hand, one card always draws and more cards draw only when the
				// non-matta sum is at most 5 and the next card is worth 0.5.
				float subscore = 0;
				for ( int k = 0; k < player[heIndex].num_cards_in_hand; k++)
				{
					if ( CardScoreValue(player[heIndex].hand[k].index_to_deck) != MATTA_VALUE )
					{
						subscore = subscore + CardScoreValue(player[heIndex].hand[k].index_to_deck);
					}
				}
                if (player[heIndex].num_cards_in_hand == 1 )
                {
                    returnValue = true;
                }
				else if ( subscore <= 5 && valueNextCard == 0.5 )
				{
					returnValue = true;
				}
				else 
				{
					returnValue = false;
				}
            }
            if (player[heIndex].num_cards_in_hand == 1)
            {
                Scommessa = BetPeeking(valueNextCard, returnValue);
            }
        }
        // The bet is stored only on the first decision, when the seat still holds one card.
        if (player[heIndex].num_cards_in_hand == 1)
        {
            player[heIndex].bet = DiscretizeBet(Scommessa);
        }
        return returnValue;
    }
	    
    /// <summary>
    /// Bluffs when at least two earlier seats show 6 or more, the seat's own total is at least 3,
    /// and at least two unplayed cards are worth 6 or more.
    /// </summary>
    bool CheckForBluffARuota()
    {
        int heIndex = PointerPlayers[ActivePlayer];
        bool doBluff = false;
        int numApparent7pt5 = 0;
        int numApparentAlto = 0;
        for (int k = 0; k < ActivePlayer; k++)
        {
            if (player[PointerPlayers[k]].current_score_visible >= 6)
            {
                numApparent7pt5++;
            }
        }
        numApparentAlto = CountHighCardsInTheDeck();
        if ( numApparent7pt5 >= 2 && player[heIndex].current_score_total >= 3 && numApparentAlto>=2)
        {
            doBluff = true;
        }
        return doBluff;
    }
    /// <summary>
    /// Counts unplayed cards scoring 6 or more; that includes the matta, scored as MATTA_VALUE, and
    /// covered cards still in other hands.
    /// </summary>
    int CountHighCardsInTheDeck()
    {
        int numApparentAlto = 0;
        for (int k = 0; k < 40; k++)
        {
            if (!deck[k].played)
            {
                if (CardScoreValue(k) >= 6)
                {
                    numApparentAlto++;
                }
            }
        }
        return numApparentAlto;
    }
    /// <summary>
    /// Range(0, 39) yields 0 to 38, so roll &lt; 20 passes 20 times in 39. A bluff also needs at
    /// least two high cards unplayed and a seat in the first two turn slots.
    /// </summary>
    bool CheckForRandomBluff()
    {
        bool doBluff = false;
        int numApparentAlto = CountHighCardsInTheDeck();
        int roll = UnityEngine.Random.Range(0, 39);
        if (numApparentAlto >= 2 && ActivePlayer <= 1 && roll < 20)
        {
            doBluff = true;
        }
        return doBluff;
    }


    /// <summary>
    /// In a limited game, a bet above the budget is cut to half the budget unless the covered card
    /// is worth 7 or more; the result never goes below minBet. Budget 30, bet 40 and a covered 3
    /// give 15.
    /// </summary>
    float CheckBetVsBudget(float Bet)
    {
        int heIndex = PointerPlayers[ActivePlayer];
        float ScommessaLimitata = Bet;
        if ( numHands > 0 && Bet > player[heIndex].budget &&
                            CardScoreValue(player[heIndex].hand[0].index_to_deck) < 7 )
        {
            ScommessaLimitata = player[heIndex].budget * 0.5f;
        }
        if (ScommessaLimitata < minBet)
        {
            ScommessaLimitata = minBet;
        }
        return ScommessaLimitata;
    }

	
    public void OpponentPlayedACard(int newCardToPlay, int newCardsToCollect, int[] collectables)
    {

    }

    /// <summary>
    /// Rebuilds a hand from a received Banco seat and pile order: every seat is reset, the pile is
    /// full again, the unknowns hold the card ids in pile order, and dealing starts.
    /// </summary>
    public void reInitGameHandForSlave_WithMazziereAndDeck(int newMazziere, int[] newDeckPointers)
    {
        for (int p = 0; p < NumPlayers; p++)
        {
            player[p].initPlayer(false);
        }
        Banco = newMazziere;
        num_unknowns = 0;
        for (int i = 0; i < 40; i++)
        {
            deck_pointer[i] = newDeckPointers[i];
            unknowns[i] = deck_pointer[i];
        }
        num_unknowns = 40;
        top_index = 39;
        StartCoroutine(distribute_cards_first_turn());
    }

    /// <summary>
    /// Drops the connection, tells the user, and restarts locally unless the opponent is back
    /// within three seconds.
    /// </summary>
    public void OpponentLeft()
    {
        myMultiplayerSupport.stopMPConnections();
        gameView.ShowMessage_OpponentLeft();
        StartCoroutine(tryRestartingGame());
    }

    private IEnumerator tryRestartingGame()
    {
        yield return new WaitForSeconds(3);
        if (!myMultiplayerSupport.isOpponentConnected)
        {
            StartNewGame();
        }
    }

    /// <summary>
    /// The same call toggles auto-matching: it stops a running search or starts a new one.
    /// </summary>
    public void MP_FindPlayer()
    {
        if (myMultiplayerSupport.searchingPlayer)
        {
            myMultiplayerSupport.StopAutoMatching();
        }
        else
        {
            myMultiplayerSupport.tryAutoMatching(true);
        }
    }
    /// <summary>
    /// The same call toggles invitations: it stops pending invitations or starts new ones.
    /// </summary>
    public void MP_InvitePlayer()
    {
        if (myMultiplayerSupport.invitingPlayer)
        {
            myMultiplayerSupport.StopInvitations();
        }
        else
        {
            myMultiplayerSupport.tryInviting(true);
        }
    }

    public void cancelMultiplayer()
    {
        myMultiplayerSupport.stopMPConnections();
        showWaitingView( false );
    }

	/// <summary>
	/// Adds the object to the in-flight list and subscribes the matching handler, which removes it
	/// when AnimCompleted fires; an object that never raises the event keeps every
	/// areItemsAnimating loop waiting.
	/// </summary>
	private void AddObjectToAnimationStack( GameObject g, animatedObjectType a )
	{
		animatedItems.Add(g);
		switch( a )
		{
			case animatedObjectType.Card:
				CardModel cm = g.GetComponent<CardModel>();
				cm.AnimCompleted += RemoveCardFromAnimationStack;
				break;
			case animatedObjectType.CoinsPile:
                coinsPileModel ccm = g.GetComponent<coinsPileModel>();
                ccm.AnimCompleted += RemoveCoinsPileFromAnimationStack;
                break;
			default:
				break;
		}
	}

	/// <summary>
	/// deck[cm.cardIndex] is the same object as cm, since card ids match deck indexes, so this
	/// unsubscribes the handler added in AddObjectToAnimationStack.
	/// </summary>
	private void RemoveCardFromAnimationStack( GameObject g )
	{
        CardModel cm = g.GetComponent<CardModel>();
        animatedItems.Remove( cm.gameObject ) ;
		deck[cm.cardIndex].AnimCompleted -= RemoveCardFromAnimationStack;
	}

	/// <summary>
	/// Besides leaving the list, a finished coin pile is cleared, which ends the moving stack
	/// started in moveBet.
	/// </summary>
	private void RemoveCoinsPileFromAnimationStack( GameObject g )
	{
		coinsPileModel ccm = g.GetComponent<coinsPileModel>();
		animatedItems.Remove( ccm.gameObject ) ;
        ccm.AnimCompleted -= RemoveCoinsPileFromAnimationStack;
        ccm.updateCoins(-1, 0, 0, "");
    }

	private bool areItemsAnimating()
	{
		return ( animatedItems.Count > 0 );
	}
    /// <summary>
    /// Waits 10 seconds, then, when ads are on, creates a top banner and loads it with a request
    /// carrying test devices and a content rating extra.
    /// </summary>
    IEnumerator RequestBanner()
    {
        yield return new WaitForSeconds(10);
        if (!isAppPaidFor)
        {
            string adId = "ca-app-pub-0000000000000000/0000000000";
            bannerView = new BannerView(adId, AdSize.Banner, AdPosition.Top);
            AdRequest request = new AdRequest.Builder()
                                            .AddTestDevice("TEST_DEVICE_ID_1")
                                            .AddTestDevice("TEST_DEVICE_ID_2")
                                            .AddExtra("max_ad_content_rating", "T")
                                            .Build();
            bannerView.LoadAd(request);
            bannerView.OnAdLoaded += this.HandleOnAdLoaded;
            bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        }

    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
    }

    public void HandleOnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
    }

    /// <summary>
    /// Flips the paid flag and reflows the layout, since the banner strip changes the table height;
    /// turning ads off destroys any banner, turning them on requests a new one.
    /// </summary>
    public void enableAds(bool doEnable)
    {
        isAppPaidFor = !doEnable;
        StartCoroutine(AdjustScale());
        if (!doEnable)
        {
            if (bannerView != null)
            {
                bannerView.Hide();
                bannerView.Destroy();
            }
            bannerView = null;
        }
        else
        {
            StartCoroutine(RequestBanner());
        }
    }

    /// <summary>
    /// Offered only while a banner object exists.
    /// </summary>
    public bool doShowNoAdsButton()
    {
        return bannerView != null;
    }

}
