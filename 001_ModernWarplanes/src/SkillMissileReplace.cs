/*
 * Builds the tooltip text for a chance-based skill, appending a yellow percentage equal to Factor
 * times the level. Locked skills show the next level's value; unlocked skills show the current one
 * and, below level 5, a preview of the next.
 */
using UnityEngine;

public class SkillMissileReplace : SkillBase
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Factor = 0.1f;

    string GetLocalizationBylevel(int level)
    {
        string temp = Description;
        // Rounded to a whole percent, so 0.3 shows as 30%.
        temp += " <color=yellow>" + Mathf.Round(GetChance(level) * 100) + "%</color>";
        return temp;
    }

    public override string GetLocalizedDescription()
    {
        int l = 0;
        string temp = string.Empty;

        if (!Unlocked)
        {
            l = GetNextLevel();
            temp = GetLocalizationBylevel(l);
        }
        else
        {
            l = Level;
            temp = GetLocalizationBylevel(l);
            if (Level != 5)
            {
                temp += GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel());
            }
        }

        return temp;
    }

    public float GetChance(float level)
    {
        // Linear in level: Factor 0.1 at level 4 gives 0.4.
        float returnVal = Factor * level;
        return returnVal;
    }
}
