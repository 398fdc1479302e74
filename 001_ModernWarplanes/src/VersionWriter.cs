/*
 * On Awake, fills the required Text component with the application version inside a template that
 * colours the number white.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VersionWriter : MonoBehaviour {
    private const string VERSION_TEMPLATE_STRING = "v <color=white>{0}</color>";

    private void Awake() {
        var text = SafeGetComponent.GetComponentSafe<Text>(gameObject);
        text.text = string.Format(VERSION_TEMPLATE_STRING, Application.version);
    }
}
