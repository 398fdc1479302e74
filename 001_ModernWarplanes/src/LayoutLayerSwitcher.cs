/*
 * Lifts a UI object above its siblings by giving it a Canvas with an overriding sort order. It
 * records the previous order and override flag, and which components it had to add, so
 * ReturnLayoutLayer can undo exactly that.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutLayerSwitcher : MonoBehaviour {
    private Canvas _canvas;
    private GraphicRaycaster _raycaster;

    private int _defaultLayer;
    private bool _defaultOverrideSorting;
    private bool _wasAddedCanvas = false;
    private bool _wasAddedRaycast = false;

    public void UpLayoutLayer(int targetLayer = 100, bool isInteractable = false)
    {
        _canvas = gameObject.GetComponentSafe<Canvas>();

        if (_canvas == null)
        {
            _canvas = gameObject.AddComponent<Canvas>();
            _wasAddedCanvas = true;
        }

        if(_canvas == null)
        {
            return;
        }

        // The defaults are read on every call, so a second raise before ReturnLayoutLayer records
        // the raised order as the default; pair each raise with one return.
        _defaultLayer = _canvas.sortingOrder;
        _defaultOverrideSorting = _canvas.overrideSorting;

        _canvas.overrideSorting = true;
        _canvas.sortingOrder = targetLayer;

        if (isInteractable)
        {
            _raycaster = gameObject.GetComponentSafe<GraphicRaycaster>();

            if (_raycaster == null)
            {
                _raycaster = gameObject.AddComponent<GraphicRaycaster>();
                _wasAddedRaycast = true;
            }
        }
    }


    public void ReturnLayoutLayer()
    {
        if (_raycaster != null && _wasAddedRaycast)
        {
            Destroy(_raycaster);
            _raycaster = null;
            _wasAddedRaycast = false;
        }

        if (_canvas != null)
        {
            _canvas.sortingOrder = _defaultLayer;
            _canvas.overrideSorting = _defaultOverrideSorting;

            // Only components this class added are destroyed; a Canvas or GraphicRaycaster that
            // already existed stays, with its old settings restored.
            if (_wasAddedCanvas)
            {
                Destroy(_canvas);
                _canvas = null;
                _wasAddedCanvas = false;
            }
        }
    }

    
}
