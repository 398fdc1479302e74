/*
 * Each frame, shows a localized label or the ads panel's countdown, disables the button and hides
 * the currency icon while the timer runs, and plays an effect when the button becomes usable
 * again; clicks go to the panel's GetGold.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUiGetGoldButton : MonoBehaviour
{
    public Image CurrencyIcon;
    public Button Button;
    public Text Text;

    private string _defaultText;
    private MainMenuUIGetGoldFromAdsPanel _adsControler;
    public Animator _effectAnimator= null;
    // Use this for initialization
    void Start()
    {
        // Update reads this panel without a null check, so one must exist in the scene.
        _adsControler = FindObjectOfType<MainMenuUIGetGoldFromAdsPanel>();
    }

    // Update is called once per frame
    void Update()
    {
        var text = I2.Loc.ScriptLocalization.Get("GET GOLD");//"GET GOLD"
        bool isTimer = _adsControler.IsTimer();
        if (isTimer)
        {
            text = _adsControler.GetDelayTime().ToString();
        }

        Text.text = text;

        // Interactable still holds last frame's value, so this fires only on the frame the timer
        // ends, before it is reassigned below.
        if (!isTimer && !Button.interactable)
        {

            OnReloaded();

        }

        Button.interactable = !isTimer;

        if (this.CurrencyIcon != null)
        {
            CurrencyIcon.gameObject.SetActive(!isTimer);

        }

    }

    void OnReloaded()
    {

        if (_effectAnimator != null)
        {

            _effectAnimator.SetTrigger("Effect");
        }
    }

    public void TryPlay()
    {
        if (_adsControler != null)
        {
            _adsControler.GetGold();
            
        }

    }
}
