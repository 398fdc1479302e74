/*
 * Draws a rotating radar: once GameMode exposes the local player, each LateUpdate turns the radar
 * to the player's heading and places one pooled marker per living target in range, green for
 * allies and red otherwise. World offsets on the X–Z plane are divided by _scale to get UI
 * positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine;

public class RadarSystem : MonoBehaviour {

    [SerializeField]
    private RectTransform _radarRect;
    [SerializeField]
    private Image _planeNavImg;

    [SerializeField]
    private int _radious = 100;
    private float _scale = 10f;

    private Player _player;

    private List<NavImageData> _planeImages = new List<NavImageData>();

    void Start() {
        StartCoroutine(InitializePlayerInfo());
    }

    private IEnumerator InitializePlayerInfo() {
        while (GameMode.instance == null || GameMode.instance.GlobalPlayer == null) {
            yield return new WaitForSeconds(1);
        }

        _player = GameMode.instance.GlobalPlayer;
        // World units per radar pixel; for example radarSensitivity 1000 with _radious 100 gives
        // 10, so targets within 1000 units show up to 100 pixels from the centre.
        _scale = (float)_player.Vehicle._ship.radarSensitivity / (float)_radious;
    }

    void LateUpdate() {
        if (_player != null) {
            _radarRect.rotation = Quaternion.Euler(0, 0, _player.transform.eulerAngles.y);
            DrawNav();
        }
    }

    private Vector2 ConvertToNavPosition(Vector3 pos) {
        Vector2 p = Vector2.zero;

        if (_player) {
            p.x = pos.x - _player.transform.position.x;
            p.y = pos.z - _player.transform.position.z;
        }

        return p;
    }

    private void DrawNav() {
        int index = 0;

        foreach (var t in GameMode.instance.Targets) {

            // Skips destroyed entries, the local player itself and vehicles reported dead.
            if((t == null) || (_player.gameObject == t.gameObject) || ((t.vehicle != null) && (t.vehicle.Vehicle_GetDeathStatus() == true))) {
                continue;
            }

            Vector2 p = ConvertToNavPosition(t.transform.position);

            if (p.magnitude < (_radious * _scale)) {
                // Grows the pool on demand under the first child; images are never destroyed, only
                // reused by index.
                while (_planeImages.Count <= index) {
                    Image img = Instantiate(_planeNavImg, this.transform.GetChild(0));
                    _planeImages.Add(new NavImageData() { gameObject = img.gameObject, image = img, rect = SafeGetComponent.GetComponentSafe<RectTransform>(img) });
                }

                _planeImages[index].image.color = t._isAllyForLocalPlayer ? Color.green : Color.red;
                _planeImages[index].rect.anchoredPosition = new Vector2(p.x / _scale, p.y / _scale);
                ++index;
            }
        }

        // Hides markers left over from frames that had more targets in range.
        for (int i = 0; i < _planeImages.Count; i++) {
            _planeImages[i].gameObject.SetActive(i < index);
        }
    }



    public class NavImageData {
        public GameObject gameObject;
        public Image image;
        public RectTransform rect;
    }
}
