/*
 * Formats a skill's description with a percentage that scales linearly with level from the
 * obscured Procent rate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SkillGainTowerExpirience : SkillBase
{
	public ObscuredFloat Procent = 0.02f;

	private string GetLocalizationBylevel(int level)
	{
        string loc = this.Description;
		// The fraction is multiplied by 100 only for display; GetProcentByLevel itself returns the
		// fraction.
		loc += " <color=yellow>" + (GetProcentByLevel(level) * 100f).ToString() + "</color>%";
		return loc;
	}

	public override string GetLocalizedDescription()
	{
		int lvl = 0;
		string description = string.Empty;

		if (!Unlocked)
		{
			lvl = GetNextLevel(0);
			description = GetLocalizationBylevel(lvl);
		}
		else
		{
			lvl = Level;
			description = GetLocalizationBylevel(lvl);

			if (Level != 5)
			{
				description = description + GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel(0));
			}
		}

		return description;
	}

	public float GetProcentByLevel(int level)
	{
		// The default 0.02 at level 5 gives 0.1.
		return (float)Procent * level;
	}
}
