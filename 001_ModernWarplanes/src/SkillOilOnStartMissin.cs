/*
 * Formats the tooltip for a skill whose yellow value is MoneyOnStart times the level, appended to
 * the description.
 */
using UnityEngine;

public class SkillOilOnStartMissin : SkillBase
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt MoneyOnStart = 25;

    string GetLocalizationBylevel(int level)
    {
        string temp = Description;
        temp += " <color=yellow>" + GetMoneyByLevel(level) + "</color>";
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
            // Level 5 gets no next-level preview; any other unlocked level also appends the text
            // for GetNextLevel().
            if (Level != 5)
            {
                temp += GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel());
            }
        }

        return temp;
    }

    public int GetMoneyByLevel(int level)
    {
        // With the default 25, level 2 gives 50.
        return MoneyOnStart * level;
    }
}
