using ModernWarplanes.ObjectPool;
using UnityEngine;

/// <summary>
/// Puts its effect back in the effects pool, hidden, once the timeout has passed.
/// </summary>
public class TimeOutPool : MonoBehaviour
{
    private float _timeLeft;
    private string _key;

    public void Initialize(float timeout, string key)
    {
        _timeLeft = timeout;
        _key = key;
        enabled = true;
    }

    void Update()
    {
        _timeLeft -= Time.deltaTime;
        if (_timeLeft > 0f)
        {
            return;
        }
        enabled = false;
        ObjectsPoolsManager.instance.effects.Add(_key, gameObject);
        gameObject.SetActive(false);
    }
}
