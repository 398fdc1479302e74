/*
 * Composes the skill's tooltip from Description and a per-level percentage; locked skills show one
 * level, unlocked ones may add the next.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SkillGainTowerFirepower : SkillBase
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

		if (!Unlocked)
		{
			lvl = GetNextLevel(0);
			description = GetLocalizationBylevel(lvl);
		}
		else
		{
			lvl = Level;
			description = GetLocalizationBylevel(lvl);

			// Skipped at Level 5, so that level shows only its own value.
			if (Level != 5)
			{
				description = description + GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel(0));
			}
		}

		return description;
	}

	public float GetProcentByLevel(int level)
	{
		// Level 0 yields 0; level 2 with 0.02 yields 0.04.
		return (float)Procent * level;
	}
}
