/*
 * Keeps the current rule settings, a game type index and a difficulty level from 0 to 2, and turns
 * the difficulty into localized text, an English label or a numeric ID string. The constructor
 * only registers itself as Instance, so initRulesBundle must be called to set the defaults.
 */
using UnityEngine;
using SmartLocalization;

public class RulesBundle {

    public static RulesBundle Instance { get; private set; } // Singleton

    // Store rule here:
    public int    game_type_index;

    // Hint options:
    public int DifficultyLevelStore; // 0:Hard, 1:Medium, 2:Easy


    public RulesBundle() {
        Instance = this;
    }

    public void initRulesBundle() {
        this.game_type_index = 0;
        this.DifficultyLevelStore = 1; // Medium
    }

    public string DifficultyLevelStoreConverted() {
        // The localization key is the prefix plus the level number, e.g. level 1 gives
        // "R_Difficulty_1".
        return LanguageManager.Instance.GetTextValue("R_Difficulty_" + DifficultyLevelStore);
    }

    public string DifficultyLevelEN() {
        switch( this.DifficultyLevelStore) {
            case 0:  return "Hard";
            case 1:  return "Medium";
            case 2:  return "Easy";
            default: return "n/a";
        }
    }

    public string currentRulesToUniqueID() {
        int n = 1;
        int[,] myRulesArray = new int[1,2] { { this.DifficultyLevelStore, 0} };
        int sum = 0;
        for (int i = 0; i < n; i++) {
            // Each entry adds value times 2 to the power of its shift; with one entry at shift 0,
            // difficulty 2 gives "2".
            sum += (int)(myRulesArray[i,0] * Mathf.Pow(2, myRulesArray[i,1]));
        }
        return ""+sum;
    }

    // Hint options:
    public void toggleRulesDifficultyLevel() {
        // Cycles through the levels: 2 wraps back to 0.
        DifficultyLevelStore = (DifficultyLevelStore + 1) % 3; // 0, 1, 2...
    }


}
