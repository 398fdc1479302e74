/*
 * Builds the event shop screen: one widget cloned from a template per shop item, a caption, the
 * player's event currency balance, and a countdown to the event end that refreshes every second.
 * Dependencies are injected in Awake before anything reads them. Init must run before RebuildData,
 * which refreshes every widget and the balance.
 */
using System;
using System.Collections;
using DraviBex.Localization;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ModernWarplanes;

public class IngameEventScreen : MonoBehaviour
{
    [SerializeField]
    private Text _eventTimeText;

    [SerializeField]
    private Text _eventCaptionText;
    
    [SerializeField]
    private Text _eventCurrency;

    [SerializeField]
    private GameObject _shopItemReference;

    [Dependency]
    private ILocalization _localization;

    [Dependency]
    private IngameEventController _eventController;

    [Dependency]
    private Gui _gui;

    private CurrencyBehaviour _currencyBehaviour;

    private IngameEventShopItem[] _shopItems;
    private IngameEventItemWidget[] _itemWidgets;

    private void Awake()
    {
        // Fills the [Dependency] fields, which the localization lookup just below needs.
        ContainerHolder.Container.BuildUp(this);
        _eventCaptionText.text = string.Format(_localization.Get("NewYearEventCaption"), "2019");
        _currencyBehaviour = FindObjectOfType<CurrencyBehaviour>();
    }

    /// <summary>
    /// Ends at once when there is no controller; otherwise it runs until the coroutine is stopped,
    /// for example by disabling the object. With more than one day left, for example 26 hours, it
    /// shows days, hours and minutes; otherwise it shows hours, minutes and seconds.
    /// </summary>
    private IEnumerator UpdateTime()
    {
        if (_eventController == null)
        {
            yield break;
        }

        string localizedText = _localization.Get("EventTimeRemains");
        while (true)
        {
            TimeSpan timeLeft = _eventController.TimeTillEventEnd();
            string formattedTime = timeLeft.TotalDays > 1 ? string.Format(_localization.Get("dhm_short"), timeLeft.Days, timeLeft.Hours, timeLeft.Minutes) : string.Format(_localization.Get("hms_short"), timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            _eventTimeText.text = string.Format(localizedText, formattedTime);

            yield return new WaitForSeconds(1);
        }
    }

    public void Init(IngameEventShopItem[] shopItems)
    {
        _shopItems = shopItems;
        _itemWidgets = new IngameEventItemWidget[shopItems.Length];

        for (int i = 0; i < _shopItems.Length; i++)
        {
            // The clones sit under the template's parent. The template itself is hidden after the
            // loop so that it does not show as an item.
            GameObject itemWidget = Instantiate(_shopItemReference, _shopItemReference.transform.parent);
            itemWidget.SetActive(true);

            IngameEventItemWidget widget = SafeGetComponent.GetComponentSafe<IngameEventItemWidget>(itemWidget);
            // Init comes before SetShopItem, because SetShopItem immediately calls UpdateInfo,
            // which queries the controller.
            widget.Init(_eventController, _gui);
            widget.SetShopItem(_shopItems[i]);
            _itemWidgets[i] = widget;
        }

        _shopItemReference.SetActive(false);
        StartCoroutine(UpdateTime());
        UpdateCurrency();
    }

    public void RebuildData()
    {
        for (int i = 0; i < _itemWidgets.Length; i++)
        {
            _itemWidgets[i].UpdateInfo();
        }
        UpdateCurrency();
    }

    private void UpdateCurrency()
    {
        // Shows the CNYCOINS balance from the CurrencyBehaviour found in the scene during Awake.
        _eventCurrency.text = _currencyBehaviour.GetCurency(CurrencyType.CNYCOINS).Value.ToString();
    }

    public void Close()
    {
        _gui.Close(gameObject);
    }
}
