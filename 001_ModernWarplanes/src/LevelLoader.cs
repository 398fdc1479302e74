/*
 * Downloads a scene's asset bundle with WWW, reports progress each frame and then loads the scene
 * through Photon. LoadLevel pauses the Photon message queue and starts the download unless the
 * level is embedded or its bundle is already held. OnShowLoadingScreen loads a ready level
 * straight away. The LoadScene coroutine finishes the download, keeps the bundle under its scene
 * name and resumes the queue after loading. Bundles stay in the dictionary, so a second request
 * for the same scene skips the download.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
public class LevelLoader : MonoBehaviour 
{
    public Action<float> OnLoadProgress;
    public Action OnLoadComplete;

    public static bool IsEmbedResources = false;

    public AssetBundleManager assetBundleManager = null;

    private string levelToLoad;
    private string levelFormat = ".pdf";

    private WWW www;

    private Dictionary<string, AssetBundle> loadedBundels = new Dictionary<string, AssetBundle>();

    private float loadBeginTime;

    private float levelStreamProcess = 0.0f;

    public void LoadMenu()
    {
        // The message queue is paused around the scene switch and turned back on right after the
        // load call.
        PhotonNetwork.isMessageQueueRunning = false;
        assetBundleManager.StopAllCoroutines(); 
        PhotonNetwork.LoadLevel("menu_01");
        PhotonNetwork.isMessageQueueRunning = true;

    }

    public void LoadLevel(string sceneName)
    {
        PhotonNetwork.isMessageQueueRunning = false;
        assetBundleManager.StopAllCoroutines();
        levelStreamProcess = 0.0f;

        levelToLoad = sceneName;
        Debug.Log("Begin loading scene1 " + sceneName);

        // When the level is already ready, nothing more happens here: the scene loads only once
        // OnShowLoadingScreen is called, and the queue stays paused until then.
        if (!IsLevelReady)
        {
            StartCoroutine(LoadScene(levelToLoad));
        }
    }

    public void OnShowLoadingScreen()
    {
        if (IsLevelReady)
        {
            ActionsUtil.TryCall(OnLoadComplete);
            PhotonNetwork.LoadLevel(levelToLoad);
            PhotonNetwork.isMessageQueueRunning = true;
        }
    }

    private bool IsLevelReady
    {
        get { return IsEmbedResources || loadedBundels.ContainsKey(levelToLoad); }
    }

    void Update()
    {
        if (www != null && !www.isDone)
        {
            ActionsUtil.TryCall(OnLoadProgress, www.progress);
            levelStreamProcess = www.progress;
        }
    }

    public float GetStreamProcess()
    {
        return levelStreamProcess;
    }

    IEnumerator LoadScene(string sceneName)
    {
        loadBeginTime = Time.realtimeSinceStartup;

        Debug.Log("Begin loading scene " + sceneName);
        string url = AssetBundleManager.url + sceneName + levelFormat;
        // Any previous request is disposed before a new one replaces it, because Update keeps
        // reading whichever request is current.
        if (www != null) {
            www.Dispose();
        }
        if (AssetLoader.isEnableAssetCaching) {
            www = WWW.LoadFromCacheOrDownload(url, 17);
        } else {
            www = new WWW(url);
        }
        yield return www;

        // For example, a download that finishes after 0.2 s waits another 0.3 s, so completion is
        // never reported sooner than half a second after the start.
        float loadingDuration = (Time.realtimeSinceStartup - loadBeginTime);
        // wait untill progress bar will be 100%
        if (loadingDuration < 0.5f) {
            yield return new WaitForSeconds(0.5f - loadingDuration);
        }

        if (www.error != null)
        {
            Debug.LogError("Can't load scene " + url + ": " + www.error);
        } 

        // Completion is reported and the scene loaded even when the download failed; only a
        // downloaded bundle counts the level as ready.
        ActionsUtil.TryCall(OnLoadComplete);

        AssetBundle bundle = www.assetBundle;
        if (bundle != null) {
            loadedBundels[sceneName] = bundle;
        }

        PhotonNetwork.LoadLevel(sceneName);
        PhotonNetwork.isMessageQueueRunning = true;
    }
}
