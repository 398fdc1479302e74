/*
 * Mirrors a State flag into the animator's Highlight bool, starting from _stateAsDefault.
 */
using UnityEngine;

public class HighlighterUi : MonoBehaviour
{
    public bool _stateAsDefault;
    public Animator _animator;

    private bool _state;

    public bool State
    {
        get { return _state; }
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            SetHighLight(_state);
        }
    }
    
    private void Start()
    {
        // Pushed directly because State skips unchanged values, so a false default would otherwise
        // never reach the animator.
        SetHighLight(_stateAsDefault);
        State = _stateAsDefault;
    }
    
    private void SetHighLight(bool state)
    {
        if (_animator == null)
        {
            return;
        }
        
        _animator.SetBool("Highlight", state);
    }
}
