/*
 * Shows survival-mode wave messages. Start enables the survival panel only when the scene's game
 * mode is exactly GameModeSurvival, and the public callbacks write countdown and wave-start text
 * into it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiGameMode : MonoBehaviour {
    private GameModeBase 	_gameMode;

	[Header ("Survival")]
	public  RectTransform 	SurvivalRoot;
	public  Text 			SurivalWaveText;
	public AudioClip 	_WaveStartedClip;

	private RoundType _roundType = RoundType.BB_DEATHMATCH;
	// Use this for initialization
  	void Start () {
        _gameMode = FindObjectOfType<GameModeBase>();

	    if (_gameMode == null) { return; }
	    
        if (_gameMode.GetType() == typeof(GameModeSurvival))
        {
            SurvivalRoot.gameObject.SetActive(true);
			_roundType = RoundType.BB_SURVIVAL;
		}
	}

	public void OnGameStartTick(int tick, int timeMax)
	{
		// Shows the time left as timeMax minus tick; for example, timeMax 10 and tick 3 insert a
		// white 7 into the localized template.
		SurivalWaveText.text = string.Format(I2.Loc.ScriptLocalization.Get("WaveStartedIn"), "<color=white>" + (timeMax -tick) + "</color>");
		SurivalWaveText.gameObject.SetActive(true);
	}

	public void OnWaveStarted(int wave)
	{
		StartCoroutine(OnWaveStartedRoute(wave));
	}

	private IEnumerator OnWaveStartedRoute(int wave)
	{
		SurivalWaveText.text = string.Format(I2.Loc.ScriptLocalization.Get("WaveStarted"), wave);
		SurivalWaveText.gameObject.SetActive(true);
		UiTypewriteEffect typeWrite = SafeGetComponent.GetComponentSafe<UiTypewriteEffect>(SurivalWaveText);
		if (typeWrite != null)
		{
			typeWrite.StartEffect();
		}

		if (_WaveStartedClip != null && BB_AudioSys.instance != null)
		{
			BB_AudioSys.instance.Play(_WaveStartedClip, Camera.main.transform);
		}
		// The wave banner stays for three seconds; a second wave start inside that window gets
		// hidden early by the first coroutine.
		yield return new WaitForSeconds(3);
		SurivalWaveText.gameObject.SetActive(false);
	}
}
