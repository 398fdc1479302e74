/*
 * Generates descriptive text for a skill whose bonus fraction is the obscured Procent multiplied
 * by level.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SkillGainTowerGold : SkillBase
{
	public ObscuredFloat Procent = 0.02f;

	private string GetLocalizationBylevel(int level)
	{
        string loc = this.Description;
		// Wraps the percentage in a rich-text yellow color tag after the base Description.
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
		// The cast reads the plain ObscuredFloat value; level 1 gives 0.02.
		return (float)Procent * level;
	}
}
