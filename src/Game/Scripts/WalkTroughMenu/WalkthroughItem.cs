/*
 * Asset for one level's walkthrough, holding the level number, a screenshot and objective keys.
 * GetWalkthroughText builds the localized text once from the level name, a goals heading with one
 * line per objective, a step header and every string returned for the level's step prefix, then
 * caches it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace game
{
[CreateAssetMenu(fileName = "WalkthroughItem", menuName = "WalkthroughItem", order = 58)]
public class WalkthroughItem : ScriptableObject
{
    [SerializeField]
    public int LevelNumber;
    [SerializeField]
    public Sprite LevelScreenshot;
    [SerializeField]
    public List<string> LevelObjectives;

    const string StepKey = "walkthrough_step_";

    string _walkthroughText;

    public string GetWalkthroughText()
    {
        // An empty built text is not cached, so it would be rebuilt on every call.
        if (!string.IsNullOrEmpty(_walkthroughText)) return _walkthroughText;
        else
        {
            _walkthroughText = PrepareWalkthroughText();
            return _walkthroughText;
        }
    }

    string PrepareWalkthroughText()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(TextReplaceController.GetLevelName(LevelNumber));
        sb.AppendLine();

        if (LevelObjectives.Count > 0)
            sb.AppendLine(TextReplaceController.GetTextByKey("Goals"));

        foreach (var objective in LevelObjectives)
        {
            sb.Append(" - ");
            // An objective written as "collect|5" goes through the parameter lookup with "collect"
            // and "5"; parts after the second are ignored.
            string[] strParam = objective.Split(new char[] { '|' });
            if (strParam.Length > 1)
                sb.AppendLine(TextReplaceController.GetTextWithParameter(strParam[0], strParam[1]));
            else sb.AppendLine(TextReplaceController.GetTextByKey(objective));                
        }
        sb.AppendLine();
        // For level 3 this key is "walkthrough_step_head_3".
        sb.AppendLine(TextReplaceController.GetTextByKey($"{StepKey}head_{LevelNumber}"));

        // For level 3 the search uses "walkthrough_step_3_", and each returned string is appended
        // on its own line as is.
        var keys = TextReplaceController.GetStringsContains($"{StepKey}{LevelNumber}_");
        foreach (var key in keys)
            sb.AppendLine(key);

        return sb.ToString();
    }

    public void ApplyModifiedProperties()
    {
    }
}
}
