/*
 * Shows one event shop item as a widget with an icon, description, price and a bought marker, and
 * routes a tap either to a direct purchase or to the details screen. Init must supply the
 * controller and Gui before SetShopItem, which stores the item and calls UpdateInfo. The parent
 * screen calls UpdateInfo again to refresh the widget.
 */
using System;
using System.Linq;
using I2.Loc;
using DraviBex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ModernWarplanes
{
    public class IngameEventItemWidget : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Text _price;

        [SerializeField]
        private GameObject _itemBoughtWidget;


        public IngameEventShopItem _item { get; private set; }
        private IngameEventController _eventController;
        private Gui _gui;

        public void Init(IngameEventController eventController, Gui gui)
        {
            _eventController = eventController;
            _gui = gui;
        }

        /// <summary>
        /// Starts from the item's own icon and price, which the category may then replace. At the
        /// end, a non-empty OverrideDescription replaces any description, except when a ship lookup
        /// fails and the method returns early.
        /// </summary>
        public void UpdateInfo()
        {
            if (_item.Icon != null)
            {
                SetIcon(_item.Icon, _item.IconSize, _item.YOffset);
            }

            SetPrice(_item.Price.ToString());
            // The bought marker follows the controller's bought state on each refresh.
            _itemBoughtWidget.SetActive(_eventController.IsItemAlreadyBought(_item));

            switch (_item.Category)
            {
                case PremiumRewardCategory.GCPack:
                case PremiumRewardCategory.CCPack:
                    _description.text = _item.Amount.ToString("D");
                    break;
                case PremiumRewardCategory.Ships:
                    // For ships, the name and icon come from the loadout object. The displayed
                    // price is its CNYCOINS cost rather than the shop item's Price.
                    GameObject item = BB_LodoutData.instance.GetItemById(_item.DbItemId);
                    if (item == null)
                    {
                        Debug.LogError("Failed to find " + _item.DbItemId + " in BB_LoduotData");
                        return;
                    }

                    BB_Item bbItem = SafeGetComponent.GetComponentSafe<BB_Item>(item);
                    CurrencyOffer currencyOffer = SafeGetComponent.GetComponentSafe<CurrencyOffer>(item);
                    if (bbItem == null || currencyOffer == null)
                    {
                        Debug.LogError("Failed to get BB_Item or CurrencyOffer components");
                        return;
                    }

                    _description.text = bbItem.GetDisplayName();
                    SetIcon(bbItem.GetIcon(), _item.IconSize, _item.YOffset);

                    CurrencyCost priceOffer = currencyOffer._costsList.FirstOrDefault(x => x.Type == CurrencyType.CNYCOINS);
                    if (priceOffer == null)
                    {
                        Debug.LogError("Item doesn't have priceOffer component");
                        return;
                    }

                    SetPrice(priceOffer.Cost.ToString());
                    break;
                case PremiumRewardCategory.PremiumSubscription:
                    // Amount counts minutes. A value of 1440 or more is shown in days, for example
                    // 2880 as 2; a smaller value such as 90 is shown in minutes.
                    _description.text = _item.Amount >= TimeSpan.FromDays(1).TotalMinutes ? string.Format(ScriptLocalization.Get("premium_subscription_days"), TimeSpan.FromMinutes(_item.Amount).TotalDays) : string.Format(ScriptLocalization.Get("premium_subscription_minutes"), _item.Amount);
                    break;
            }

            if (!string.IsNullOrEmpty(_item.OverrideDescription))
            {
                _description.text = _item.OverrideDescription;
            }
        }

        public void SetShopItem(IngameEventShopItem item)
        {
            _item = item;
            UpdateInfo();
        }

        private void SetIcon(Sprite sprite)
        {
            _icon.sprite = sprite;
        }

        private void SetIcon(Sprite sprite, Vector2 spriteSize, float yPos = 0f)
        {
            SetIcon(sprite);

            RectTransform rectTransform = _icon.rectTransform;
            rectTransform.sizeDelta = spriteSize;
            // Only the vertical position changes; the icon keeps its anchored x.
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, yPos);
        }

        public void SetDescription(string text)
        {
            _description.text = text;
        }

        public void SetPrice(string price)
        {
            _price.text = price;
        }

        /// <summary>
        /// Does nothing for an item already bought. Non-ship items are bought straight away, and
        /// ships open the details overlay first.
        /// </summary>
        public void ShowDetails()
        {
            if (_eventController.IsItemAlreadyBought(_item))
            {
                return;
            }

            if (_item.Category != PremiumRewardCategory.Ships)
            {
                _eventController.RequestBuyItem(_item);
            }
            else
            {
                IngameEventItemDetailsScreen itemDetailsScreen = _gui.Show<IngameEventItemDetailsScreen>(GuiScreenType.Overlay, false);
                itemDetailsScreen.Init(_item, _gui, _eventController);
                // Passes on the description and sprite this widget currently shows, so the overlay
                // matches what was displayed.
                itemDetailsScreen.SetUiData(_description.text, _icon.sprite);
            }
        }
    }
}
