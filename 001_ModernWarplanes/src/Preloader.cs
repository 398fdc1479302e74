/*
 * Runs the startup sequence as one coroutine: it shows the agreement popup when needed and waits
 * for it, waits for a CurrencyBehaviour to appear and finish initializing, converts save data,
 * starts Google Play login, waits timeToChange seconds, asks BB_PlayerInfo to load the network
 * profile, then loads either the training level or newScene.
 */
using UnityEngine;
using DraviBex.UI;
using I2.Loc;
using System.Collections;

public class Preloader : MonoBehaviour {
    /// <summary>
    /// Static so later scenes can read it; true whenever no TrainingCompleted key existed at
    /// startup, in any build type.
    /// </summary>
    static public bool isFirstEnter = false;
    public string newScene;
    public float timeToChange = 5.0f;
    bool sceneLoaded = false;
    public bool alwaysLoadTraining = false;
    bool _trainingWasCompleted = false;
    AgreementPopup _agreementPopup;
    int _connectAttemp = 0;
    IEnumerator Start() {
        Gui gui = UnityDI.ContainerHolder.Container.Resolve<Gui>();

        if (PlayerPrefsExtended.GetInt("agreed_key") == 0) {
            _agreementPopup = gui.Show<AgreementPopup>(GuiScreenType.AgreementPopup, false);
        }

        // When agreed_key is already nonzero, _agreementPopup stays null and this loop is skipped.
        while (_agreementPopup != null && _agreementPopup.Agreed == false) {
            yield return null;
        }

        CurrencyBehaviour currencyBehaviour = null;

        while (currencyBehaviour == null) {
            currencyBehaviour = FindObjectOfType(typeof(CurrencyBehaviour)) as CurrencyBehaviour;
            yield return null;
        }

        while (currencyBehaviour.IsInited == false) {
            yield return null;
        }

        SaveConverter.TryConvertSaveData();

        GooglePlayLogin.Instance.Init();

        float dt = 0.0f;
        while (dt < timeToChange) {
            dt += Time.deltaTime;
            yield return null;
        }

        GameObject.Find("BB_PlayerInfo").SendMessage("LoadNetworkProfile");

        _trainingWasCompleted = PlayerPrefsProxy.HasKey("TrainingCompleted");
        isFirstEnter = !_trainingWasCompleted;
        if (!_trainingWasCompleted && TournamentBuildType.Type == TournamentBuildTypeEnum.FullGame) {
            // The key is written before the tutorial loads, so the next launch goes to newScene
            // even if training is left early.
            PlayerPrefsProxy.SetInt("TrainingCompleted", 1);
            PhotonNetwork.offlineMode = true;
            Application.LoadLevelAsync(Utilities.TrainingLevelName);
            GameStatistics.OnStartTutorial();
            GameStatistics.OnTutorialStep(0);
        } else {
            Application.LoadLevelAsync(newScene);
        }
    }
}
