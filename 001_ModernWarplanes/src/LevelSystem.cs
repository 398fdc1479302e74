/*
 * Holds the playable levels and picks one by exact name or at random among enabled levels that
 * support a given game mode; each Level's display name comes from localization.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Level
{
	public string _levelName;

	public string LocalizedName{
		get{ 
			return I2.Loc.ScriptLocalization.Get(_levelName); 
		}
	}
	public List<GameTypeMode> _gameModes;
	public Sprite _serverImage;
	public Sprite _mapSplash;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isEnabled = true;
}

public class LevelSystem : MonoBehaviour{

	public List<Level> LevelList;

	public Level GetRandomLevelByCategoy(GameTypeMode mode){
		if (LevelList.Count == 0) {
			throw new System.NullReferenceException("No levels");
		}

		List<Level> levels = new List<Level> ();

		foreach (var item in LevelList) {
			if (item == null)
				continue;
			
				if (item._isEnabled == false)
					continue;
			
			foreach (var modeItem in item._gameModes) {
				if (modeItem == mode) {
					levels.Add (item);
					// Stopping at the first match adds a level once even if it lists the mode
					// twice.
					break;
				}
			}
		}
		// The integer Range excludes its upper bound, so with 3 matching levels the index is 0, 1
		// or 2.
		int random = UnityEngine.Random.Range (0, levels.Count);
		return levels [random];
	}


	public Level GetLevelByName(string name){
		foreach(var item in LevelList){
			if (item._levelName == name)
				return item;
		}

		return null;
	}
}
