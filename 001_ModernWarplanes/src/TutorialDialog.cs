/*
 * Tutorial popup view: callers fill in caption, description and an optional author portrait, then
 * place and size it. Hiding is left to the onHide and onSkipPressed subscribers, which the button
 * handlers raise, as can any key or click when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialDialog : MonoBehaviour {
    #region SerializeField
    [SerializeField] private Text _caption;
    [SerializeField] private Text _description;
    [SerializeField] private RectTransform _dialogContainer;
    [SerializeField] private Image _authorImage;
    #endregion

    RectTransform _authorRect;
    bool _hideByClickAnywhere;

    public System.Action onHide;
    public System.Action onSkipPressed;

    public void Initialize(string caption, string description, bool hideByClickAnywhere = false) {
        // An empty or null caption hides the caption's parent object, so its frame disappears with
        // it.
        if (string.IsNullOrEmpty(caption)) {
            _caption.transform.parent.gameObject.SetActive(false);
        }
        else {
            _caption.transform.parent.gameObject.SetActive(true);
            _caption.text = caption;
        }
        _description.text = description;
        _hideByClickAnywhere = hideByClickAnywhere;
    }

    public void InitializeAuthor(Sprite sprite, Vector2 offset) {
        // A null sprite hides the portrait; its RectTransform is fetched once and cached for later
        // calls.
        _authorImage.gameObject.SetActive(sprite != null);
        _authorImage.sprite = sprite;
        if (_authorRect == null) {
            _authorRect = _authorImage.GetComponent<RectTransform>();
        }
        if(_authorRect != null) {
            _authorRect.anchoredPosition = offset;
        }
    }

    public void SetOffset(Vector2 offset) {
        _dialogContainer.anchoredPosition = offset;
    }

    public void SetTextOffset(float leftOffset, float rightOffset) {
        _description.rectTransform.offsetMin = new Vector2(leftOffset, _description.rectTransform.offsetMin.y);
        // offsetMax is measured from the upper-right anchor, so the right margin is negated:
        // rightOffset 20 gives x -20, pulling the edge 20 units inward.
        _description.rectTransform.offsetMax = new Vector2(-rightOffset, _description.rectTransform.offsetMax.y);
    }

    public void SetSize(Vector2 size) {
        _dialogContainer.sizeDelta = size;
    }

    public void OnHide() {
        onHide?.Invoke();
    }

    public void OnSkipPressed() {
        onSkipPressed?.Invoke();
    }

    private void Update() {
        if (_hideByClickAnywhere && Input.anyKeyDown) {
            OnHide();
        }
    }
}
