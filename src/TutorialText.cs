/*
 * Fills the attached Text with localized help each time the object is enabled. A mission's help
 * text wins first. Next comes its description, formatted with its replacement strings when any
 * exist. Otherwise a fixed key is chosen by the mission's game mode, and with no mission the same
 * mode mapping is applied to the match settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour{
    
    /// <summary>
    /// Runs on every enable, so the text follows whichever mission or mode is current when the
    /// tutorial is shown.
    /// </summary>
    void OnEnable()
    {
        SetTutorialText();
    }

    private void SetTutorialText()
    {
        if (MissionManager.Instance.Mission != null)
        {
            // A null or empty HelpText falls through to the description branch.
            if (MissionManager.Instance.Mission.HelpText != null && MissionManager.Instance.Mission.HelpText.Length > 0 && MissionManager.Instance.Mission.HelpText != string.Empty)
            {
                GetComponent<Text>().text = LocalizationManager.Instance.GetString(MissionManager.Instance.Mission.HelpText);
            }
            else if (MissionManager.Instance.Mission.MissionDescrption != null && MissionManager.Instance.Mission.MissionDescrption != string.Empty)
            {
                // With replacement strings the description is used as a format key; without them
                // it is looked up as a plain key.
                if (MissionManager.Instance.Mission.MissionDescriptionReplaceStrings != null && MissionManager.Instance.Mission.MissionDescriptionReplaceStrings.Length > 0)
                {
                    GetComponent<Text>().text = LocalizationManager.Instance.GetFormattedString(MissionManager.Instance.Mission.MissionDescrption, MissionManager.Instance.Mission.MissionDescriptionReplaceStrings);
                }
                else
                {
                    GetComponent<Text>().text = LocalizationManager.Instance.GetString(MissionManager.Instance.Mission.MissionDescrption);
                }
            }
            else
            {
                // Football, DerbyDeath, Koth and TimeAttack have their own keys; every other mode
                // shares the DerbyDeath key.
                Utils.GameMode gameMode = MissionManager.Instance.Mission.GameMode;

                if (gameMode == Utils.GameMode.Football)
                {
                    GetComponent<Text>().text = LocalizationManager.Instance.GetString("soccer_help_text");
                }
                else if (gameMode == Utils.GameMode.DerbyDeath)
                {
                    GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
                }
                else if (gameMode == Utils.GameMode.Koth)
                {
                    GetComponent<Text>().text = LocalizationManager.Instance.GetString("koth_help_text");
                }else if(gameMode == Utils.GameMode.TimeAttack){
                    GetComponent<Text>().text = LocalizationManager.Instance.GetString("overcharge_fuel_meter");
                }
                else
                {
                    GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
                }
            }
        }
        else
        {
            // With no active mission, the mode comes from MatchSettings and maps to keys exactly
            // as in the mission branch above.
            Utils.GameMode gameMode = MatchSettings.Instance.gameMode;

            if (gameMode == Utils.GameMode.Football)
            {
                GetComponent<Text>().text = LocalizationManager.Instance.GetString("soccer_help_text");
            }
            else if (gameMode == Utils.GameMode.DerbyDeath)
            {
                GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
            }
            else if (gameMode == Utils.GameMode.Koth)
            {
                GetComponent<Text>().text = LocalizationManager.Instance.GetString("koth_help_text");
            }else if(gameMode == Utils.GameMode.TimeAttack){
                GetComponent<Text>().text = LocalizationManager.Instance.GetString("overcharge_fuel_meter");
            }
            else
            {
                GetComponent<Text>().text = LocalizationManager.Instance.GetString("smash_opponents_head");
            }
        }
    }
}
