/*
 * Each frame, including in the editor, caps the target's width offset so that with stretched
 * anchors it is no wider than 1920. A 2400-wide parent gives sizeDelta.x = -480.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LimitWidth : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rectTransform;
    private int _maxWidth = 1920;

    private void Update()
    {
        if (_rectTransform == null)
        {
            return;
        }

        RectTransform parentTransform = _rectTransform.parent as RectTransform;
        _rectTransform.sizeDelta = new Vector2(Mathf.Min(_maxWidth - parentTransform.rect.width, 0), _rectTransform.sizeDelta.y);
    }

}
