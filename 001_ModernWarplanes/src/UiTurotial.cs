using UnityEngine;

/// <summary>
/// The battle tutorial's hint pages: one shown at a time, and the game paused while a pausing one
/// is open.
/// </summary>
public class UiTurotial : MonoBehaviour
{
    public GameObject[] _pages = new GameObject[0];

    public void EnableTutorial(int page, bool pause)
    {
        for (int i = 0; i < _pages.Length; i++)
        {
            _pages[i].SetActive(i == page);
        }
        Time.timeScale = pause ? 0f : 1f;
    }

    public void CloseTutorial()
    {
        foreach (GameObject item in _pages)
        {
            item.SetActive(false);
        }
        Time.timeScale = 1f;
    }
}
