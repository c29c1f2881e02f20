using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Sound screen: music and sound effects, each on or off and with its volume in tenths. Every change
/// is saved at once.
/// </summary>
public class soundsView : MonoBehaviour {

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	public Text TextTitle;
	public Text music_Name;
	public Text music_Value;
	public Text musicVolume_Name;
	public Text musicVolume_Value;
	public Text sounds_Name;
	public Text sounds_Value;
	public Text soundVolume_Name;
	public Text soundVolume_Value;
	public Button buttonBack;

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		if (doShow) {
			refreshLanguage ();
			refreshValues ();
		}
	}

	void refreshLanguage()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("L_Sounds");
		music_Name.text = LanguageManager.Instance.GetTextValue ("L_Music");
		musicVolume_Name.text = LanguageManager.Instance.GetTextValue ("L_MusicVolume");
		sounds_Name.text = LanguageManager.Instance.GetTextValue ("L_SoundEffects");
		soundVolume_Name.text = LanguageManager.Instance.GetTextValue ("L_SoundVolume");
		buttonBack.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_Back");
	}

	void refreshValues()
	{
		music_Value.text = LanguageManager.Instance.GetTextValue (delegateReference.there_is_music ? "L_On" : "L_Off");
		musicVolume_Value.text = Mathf.RoundToInt (delegateReference.musicVolume * 100) + "%";
		sounds_Value.text = LanguageManager.Instance.GetTextValue (delegateReference.there_is_sound ? "L_On" : "L_Off");
		soundVolume_Value.text = Mathf.RoundToInt (delegateReference.soundVolume * 100) + "%";
	}

	/// <summary>
	/// One tenth up, and from full volume back to silence.
	/// </summary>
	float nextVolume(float volume)
	{
		return ((Mathf.RoundToInt (volume * 10) + 1) % 11) / 10f;
	}

	void saveAndRefresh()
	{
		delegateReference.saveGameSettings ();
		refreshValues ();
	}

	public void SwitchMusic()
	{
		delegateReference.playDefaultSound ();
		delegateReference.SwitchMusic (!delegateReference.there_is_music);
		saveAndRefresh ();
	}

	public void SwitchMusicVolume()
	{
		delegateReference.playDefaultSound ();
		delegateReference.SetMusicVolume (nextVolume (delegateReference.musicVolume));
		saveAndRefresh ();
	}

	public void SwitchSounds()
	{
		delegateReference.SwitchSounds (!delegateReference.there_is_sound);
		// Played after the switch, so turning the sounds on is heard and turning them off is not.
		delegateReference.playDefaultSound ();
		saveAndRefresh ();
	}

	public void SwitchSoundVolume()
	{
		delegateReference.SetSoundVolume (nextVolume (delegateReference.soundVolume));
		delegateReference.playDefaultSound ();
		saveAndRefresh ();
	}
}
