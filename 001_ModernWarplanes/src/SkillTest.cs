/*
 * Formats a percentage skill's tooltip: Procent times the level, multiplied by 100 and shown in
 * yellow with a trailing percent sign.
 */
using UnityEngine;

public class SkillTest : SkillBase
{
    /// <summary>
    /// The float divisor 100.0f makes the default 0.05; with integer division 5 / 100 would be
    /// zero.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Procent = 5 / 100.0f;

    public float GetProcentByLevel(int level)
    {
        // Linear in level: level 3 gives about 0.15, a 15 percent value.
        return Procent * level;
    }

    string GetLocalizationBylevel(int level)
    {
        string temp = Description;
        temp += " <color=yellow>" + (GetProcentByLevel(level)*100).ToString() + "</color>%";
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

}
