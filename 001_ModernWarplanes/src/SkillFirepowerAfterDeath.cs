/*
 * Builds tooltip text for a skill whose shown percentage grows linearly with level, from the
 * obscured Procent rate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SkillFirepowerAfterDeath : SkillBase
{
	public ObscuredFloat Procent = 0.05f;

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

		// Locked skills preview the GetNextLevel(0) value alone.
		if (!Unlocked)
		{
			lvl = GetNextLevel(0);
			description = GetLocalizationBylevel(lvl);
		}
		else
		{
			lvl = Level;
			description = GetLocalizationBylevel(lvl);

			// Level 5 gets no next-level section.
			if (Level != 5)
			{
				description = description + GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel(0));
			}
		}

		return description;
	}

	/// <summary>
	/// Example: Procent 0.05 at level 3 gives 0.15, printed after scaling by 100.
	/// </summary>
	public float GetProcentByLevel(int level)
	{
		return (float)Procent * level;
	}
}
