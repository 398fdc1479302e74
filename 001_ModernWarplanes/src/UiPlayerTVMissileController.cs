using UnityEngine;

/// <summary>
/// Shows the missile's camera view while a missile with a TV camera flies.
/// </summary>
public class UiPlayerTVMissileController : MonoBehaviour
{
    public GameObject _view;

    public WeapBulletTVCamera CurrentCamera { get; private set; }

    public void SetCurrentCamera(WeapBulletTVCamera tvCamera)
    {
        CurrentCamera = tvCamera;
        _view.SetActive(tvCamera != null);
    }
}
