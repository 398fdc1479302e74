/*
 * Produces a skill tooltip: Description plus a yellow percentage equal to Procent times level,
 * times 100.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SkillGainPlayerExpirience : SkillBase
{
	public ObscuredFloat Procent = 0.02f;

	private string GetLocalizationBylevel(int level)
	{
        string loc = this.Description;
		loc += " <color=yellow>" + (GetProcentByLevel(level) * 100f).ToString() + "</color>%";
		return loc;
	}

	public override string GetLocalizedDescription()
	{
		int lvl = 0;
		string description = string.Empty;

		// Before unlocking, only the GetNextLevel(0) value is described.
		if (!Unlocked)
		{
			lvl = GetNextLevel(0);
			description = GetLocalizationBylevel(lvl);
		}
		else
		{
			lvl = Level;
			description = GetLocalizationBylevel(lvl);

			// Unlocked skills below Level 5 also append the GetNextLevel(0) value under a heading.
			if (Level != 5)
			{
				description = description + GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel(0));
			}
		}

		return description;
	}

	/// <summary>
	/// With the default 0.02, level 4 yields 0.08.
	/// </summary>
	public float GetProcentByLevel(int level)
	{
		return (float)Procent * level;
	}
}
