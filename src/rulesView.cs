/*
 * Shows or hides the rules screen on its canvas and fills its labels from the localization manager
 * and the GameManager's rules. Labels are refreshed only when the screen is shown.
 * SwitchDifficulty flags the game for restart, cycles the difficulty and redraws the value label.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;


public class rulesView : MonoBehaviour {

    public Canvas holdingCanvas; // Saved Reference

    public GameManager delegateReference; // the Delegate

    // UI Tweakings
    public Text TextTitle;
    public Text difficulty_RuleName;
    public Text difficulty_RuleValue;
    public Button buttonBack;

    private void Awake() {
    }

    public void ShowMe(bool doShow) {
        holdingCanvas.gameObject.SetActive(doShow);
        if (doShow)
            refreshLanguage();

        if (doShow)
            refreshRules();
    }

    public bool isVisible() {
        // Reports false whenever the canvas object has been deactivated by ShowMe(false).
        return holdingCanvas.isActiveAndEnabled;
    }

    private void refreshLanguage() {
        TextTitle.text          = LanguageManager.Instance.GetTextValue("L_Rules");
        difficulty_RuleName.text= LanguageManager.Instance.GetTextValue("L_Rules_DifficultyLevel");
        buttonBack.GetComponentInChildren<UnityEngine.UI.Text>().text = LanguageManager.Instance.GetTextValue("B_Back");
    }

    private void checkOnGameRestart() {
        // The game is flagged for a restart because a rule has changed.
        delegateReference.forceRestartGame = true;
    }

    private void refreshRules() {
        difficulty_RuleValue.text = delegateReference.myRules.DifficultyLevelStoreConverted();
    }

    public void SwitchDifficulty() {
        checkOnGameRestart();
        delegateReference.myRules.toggleRulesDifficultyLevel();
        // Runs after the toggle so the label shows the new level.
        refreshRules();
    }
}
