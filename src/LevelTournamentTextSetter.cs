/*
 * Shows the number of tournament levels left on a localized label, a fifth of a second after the
 * object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelTournamentTextSetter : MonoBehaviour
{
    public Text txtLevel;
    
    private void OnEnable()
    {
        Invoke("SetText", 0.2f);
    }

    void SetText()
    {
        if (Singleton<TournamentManager>.Instance.GetCurrentRunningLevelTournamentName() != string.Empty)
        {
            // Levels finished are the event's last unlocked level minus one. For example, 5 levels
            // with level 3 unlocked leaves 3. Zero or less leaves the text unchanged.
            int remianingLevels = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels - (GameController.Event_LastUnlokedLevel - 1);
            if (remianingLevels > 0)
                txtLevel.GetComponent<LocaleText_UGUI>().SetLocaleFormattedTextID("txtEvent_LevelLeft", new List<TextFormation>() { new TextFormation("###", remianingLevels + "") });
        }
    }
}
