using UnityEngine;

/// <summary>
/// The battle tutorial's hint pages: one shown at a time; a page that hides by itself goes after
/// its show time.
/// </summary>
public class UiTurotial : MonoBehaviour
{
    public GameObject[] _pages = new GameObject[0];
    public float _showTime = 5f;

    private float _hideTime = float.PositiveInfinity;

    public void EnableTutorial(int page, bool autoHide)
    {
        for (int i = 0; i < _pages.Length; i++)
        {
            _pages[i].SetActive(i == page);
        }
        _hideTime = autoHide ? Time.time + _showTime : float.PositiveInfinity;
    }

    void Update()
    {
        if (Time.time < _hideTime)
        {
            return;
        }
        _hideTime = float.PositiveInfinity;
        foreach (GameObject page in _pages)
        {
            page.SetActive(false);
        }
    }
}
