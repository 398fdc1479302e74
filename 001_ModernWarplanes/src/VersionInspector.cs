/*
 * Survives scene loads and polls a version page named after Application.version, retrying every 10
 * seconds until a request succeeds. A reply of 1, or text that is not an integer, destroys the
 * inspector. Any other integer instantiates the update dialog, kept across scenes, and polling
 * stops.
 */
using System.Collections;
using UnityEngine;

public class VersionInspector : MonoBehaviour
{
    [SerializeField] private UncorrectVersionDialog _dialog;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        StartCoroutine(InspectVersion());
    }

    private IEnumerator InspectVersion()
    {
        string url = "https://versions.example/modern_warplanes/" + Application.version + ".html";

        while (true)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;

                // An unfinished or failed request is only logged (through DevLog, so in debug
                // builds only), then falls through to the 10-second wait and a new request.
                if (!www.isDone)
                {
                    DevLog.LogWarning("Version was not inspected");
                }
                else if (!string.IsNullOrEmpty(www.error))
                {
                    DevLog.LogError("Version inspecting error: " + www.error);
                }
                else
                {
                    int isCorrectVersion = 1;
                    if (!int.TryParse(www.text, out isCorrectVersion))
                    {
                        isCorrectVersion = 1;
                    }
                    
                    DevLog.Log("is correct version: " + isCorrectVersion);

                    if (isCorrectVersion == 1)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        ShowUpdateDialog();
                    }

                    break;
                }
            }

            yield return new WaitForSeconds(10);
        }
    }

    private void ShowUpdateDialog()
    {
        GameObject dialogObj = Instantiate(_dialog.gameObject);
        DontDestroyOnLoad(dialogObj);
    }
}
