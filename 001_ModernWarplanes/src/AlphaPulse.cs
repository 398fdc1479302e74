 /*
  * Makes a UI object blink by driving its CanvasGroup alpha each LateUpdate, then puts the alpha
  * back when the pulse stops. AddPulseToObj reuses or adds the component and sets its speed, and
  * RemovePulseOfObj destroys it. Awake records the alpha the object had before pulsing, and
  * OnDisable and OnDestroy both write it back, so removing or disabling the pulse leaves the
  * object as it was.
  */
 using System.Collections.Generic;
 using UnityEngine;
 
public static class AlphaPulseExtension
{
    public static void AddPulseToObj(this GameObject obj, float speed)
    {
        AlphaPulse alphaPulse = obj.GetComponentSafe<AlphaPulse>();

        if (alphaPulse == null)
        {
            alphaPulse = obj.AddComponent<AlphaPulse>();
        }

        if (alphaPulse != null)
        {

            alphaPulse.Initialize(speed);
        }
    }

    public static void RemovePulseOfObj(this GameObject obj)
    {
        AlphaPulse alphaPulse = obj.GetComponentSafe<AlphaPulse>();
        if (alphaPulse != null)
        {
            alphaPulse.Remove();
        }
    }


}

public class AlphaPulse : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    private float _defaultAlpha = 1;
    private float _speed = 1;




    public void Initialize(float speed)
    {
        _speed = speed;
    }
    public void Remove()
    {
        Destroy(this);
    }

     void Awake()
     {
         _canvasGroup = GetComponent<CanvasGroup>();

         if (_canvasGroup == null)
         {
             _canvasGroup = gameObject.AddComponent<CanvasGroup>();
         }

         _defaultAlpha = _canvasGroup.alpha;
     }

    void OnDisable()
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = _defaultAlpha;
        }
    }

    void OnDestroy()
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = _defaultAlpha;
        }
    }
 
     void LateUpdate () {
         if (_canvasGroup != null)
         {
             // Alpha is |sin(time × speed)|, so it stays in 0..1 and repeats every π/speed
             // seconds; e.g. speed 2 fades out and in about every 1.57 s, and speed 0 holds alpha
             // at 0.
             _canvasGroup.alpha = Mathf.Abs(Mathf.Sin(Time.time * _speed));
         }
     }
 }
