/*
 * Runs the camera carried by a TV-guided missile: Initialize switches it on, registers it with the
 * missile UI controller and copies the sky setup from the main camera, and Hide switches it off
 * and clears that registration.
 */
using UnityEngine;

/*======================
 * Class: WeapBulletTVCamera
 *======================*/

public class WeapBulletTVCamera : MonoBehaviour {
    /*
        Public parameters
    */
    [Header("Setup TV camera")]
    public Camera _tvCamera;


    /*
        Private parameters
    */
    private WeapBullet _currentBullet;
    private UiPlayerTVMissileController uiPlayerTvMissileController;

    /*
        Start volume
    */
    public void Initialize() {
        // The controller is kept so Hide can clear it; if none is found, the camera stays off, but
        // the sky is still copied.
        uiPlayerTvMissileController = FindObjectOfType<UiPlayerTVMissileController>();
        if (uiPlayerTvMissileController != null) {
            _tvCamera.gameObject.SetActive(true);
            uiPlayerTvMissileController.SetCurrentCamera(this);
        }
        
        // Only the object named "Main Camera" among those tagged MainCamera supplies the sky; a
        // SkyRenderer is added to the TV camera once and reused after that.
        GameObject[] cams = GameObject.FindGameObjectsWithTag("MainCamera");
        foreach (var cam in cams) {
            if (cam.name == "Main Camera") {
                SkyRenderer sky = SafeGetComponent.GetComponentSafe<SkyRenderer>(cam);
                if (sky != null) {
                    SkyRenderer tvSkyRenderer = SafeGetComponent.GetComponentSafe<SkyRenderer>(_tvCamera.gameObject);
                    if (tvSkyRenderer == null) {
                        tvSkyRenderer = _tvCamera.gameObject.AddComponent<SkyRenderer>();
                    }
                    tvSkyRenderer.SkyboxMaterial = sky.SkyboxMaterial;
                    tvSkyRenderer.SkyboxMesh = sky.SkyboxMesh;
                }
            }
        }
    }

    /*
     * Hides TV camera
     */
    public void Hide() {
        if (_tvCamera != null) {
            _tvCamera.gameObject.SetActive(false);
        }
        if (uiPlayerTvMissileController != null) {
            uiPlayerTvMissileController.SetCurrentCamera(null);
        }
    }
}
