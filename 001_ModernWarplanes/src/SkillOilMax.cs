/*
 * Formats the tooltip for a skill whose value, shown in yellow after the description, is OilMax
 * times the level. Locked skills show the next level; unlocked ones show the current level plus a
 * next-level preview unless at level 5.
 */
using UnityEngine;

public class SkillOilMax : SkillBase
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt OilMax = 25;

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
            if (Level != 5)
            {
                temp += GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel());
            }
        }

        return temp;
    }

    public int GetMoneyByLevel(int level)
    {
        // With OilMax 25, level 3 gives 75.
        return OilMax * level;
    }
}
