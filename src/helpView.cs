/*
 * Runs the help screen. It shows or hides its canvas, fills the localized labels each time it
 * opens, and opens external pages or a prefilled support mail when its buttons are pressed. It
 * reads isAppPaidFor from the GameManager reference, both to hide the no-ads purchase button and
 * to pick the paid or free version label. It also plays the default sound through that same
 * reference before each link opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class helpView : MonoBehaviour {

	public Canvas holdingCanvas;
	/// <summary>
	/// Must be assigned: ShowMe, refreshLanguage and every link handler dereference it.
	/// </summary>
	public GameManager delegateReference;
	public Text TextTitle;
	public Button buttonFAQ;
	public Button buttonContactUs;
	public Button buttonWebsite;
	public Button buttonFacebook;
	public Button buttonTwitter;
	public Button buttonNoAds;
	public Text paidVersionText;
	public Text creditsText;
	public Button buttonBack;

	public Text VersionNumber;

	void Awake()
	{
		// Shows the build version from the application settings, set once when the object wakes.
		VersionNumber.text = Application.version;
	}

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		// Updated on both show and hide, so the purchase button follows isAppPaidFor even while
		// the canvas is off.
		buttonNoAds.gameObject.SetActive(!delegateReference.isAppPaidFor);
		if (doShow)
			refreshLanguage ();
	}
	
	public bool isVisible()
	{
		// isActiveAndEnabled is also false when a parent object is inactive, so this matches what
		// ShowMe last set only while the parents are active.
		return holdingCanvas.isActiveAndEnabled;
	}
	
	void refreshLanguage()
	{
		TextTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Help");
		buttonFAQ.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_FAQ");
		buttonContactUs.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_ContactUs");
		buttonWebsite.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Website");
		buttonFacebook.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Facebook");
		buttonTwitter.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Twitter");
		buttonNoAds.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_BuyNoAds");
		// The version label is chosen only in refreshLanguage, which runs on show, so a change in
		// paid state appears the next time the screen opens.
		if (delegateReference.isAppPaidFor)
			paidVersionText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_PaidVersion");
		else
			paidVersionText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_FreeVersion");
		creditsText.text = SmartLocalization.LanguageManager.Instance.GetTextValue ("L_Credits");
		buttonBack.GetComponentInChildren<Text> ().text = SmartLocalization.LanguageManager.Instance.GetTextValue ("B_Back");
	}
	
	public void showFAQ()
	{
		delegateReference.playDefaultSound();
		Application.OpenURL ("http://www.cardstudio.example/website/faq.php#faq");
	}
	
	public void showContactUs()
	{
		delegateReference.playDefaultSound();
        // Builds a mailto link whose subject carries the product name. Below a separator line, its
        // body lists the product name and version, the device type and model, and the OS, so the
        // user's mail app opens with these details filled in.
        string mail = "mailto:info@cardstudio.example?subject=" + Application.productName + " for Android help&body=\r\n\r\n\r\n----------------";
        mail = mail + "\r\nVersion: " + Application.productName + ", "+ Application.version +"\r\nDevice: " + SystemInfo.deviceType + ", " + SystemInfo.deviceModel + "\r\nOS: " + SystemInfo.operatingSystem;
		Application.OpenURL (mail);
	}
	
	public void visitWebsite()
	{
		delegateReference.playDefaultSound();
		Application.OpenURL ("http://www.cardstudio.example");
	}
	
	public void visitFacebook()
	{
		delegateReference.playDefaultSound();
		Application.OpenURL ("http://www.facebook.com/cardstudiogame");
	}
	
	public void visitTwitter()
	{
		delegateReference.playDefaultSound();
		Application.OpenURL ("http://twitter.com/cardstudio");
	}
}
