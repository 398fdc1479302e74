/*
 * Sends player progress, tutorial and battle events to GameAnalytics as design events, with the
 * context folded into the event id and any number sent as the event value. Tutorial steps are sent
 * only between OnStartTutorial and OnStopTutorial; outside that window they are logged locally and
 * dropped.
 */
using GameAnalyticsSDK;

public static class GameStatistics 
{

	#region Player progress

	public static void OnPlayerLevelUp(int levelReached)
	{
		GameAnalytics.NewDesignEvent ("Player:LevelUp", levelReached);
	}

	#endregion

	#region Tutorial

	private static bool _isTrackTutorialSteps = false;

	public static void OnStartTutorial()
	{
		_isTrackTutorialSteps = true;
	}

	public static void OnTutorialStep(int stepId)
	{
		if (_isTrackTutorialSteps == false)
		{
			UnityEngine.Debug.Log ("Tracking tutoral disabled");
			return;
		}

		GameAnalytics.NewDesignEvent ("Tutorial:Step:" + stepId);
	}

	public static void OnStopTutorial()
	{
		_isTrackTutorialSteps = false;
	}

	#endregion

	#region Gameplay

	public static void OnBattleStart(string planeId, int level)
	{
		GameAnalytics.NewDesignEvent("Gameplay:BattleStart:" + planeId, level);
	}

	#endregion
}
