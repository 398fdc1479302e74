/*
 * Holds the purchase logic that the special stores share. Setup binds a view's press and close
 * callbacks, Initialize is left to subclasses to price and list goods, and widget presses turn
 * into buy requests. Products are checked through MoneyModule and items through PropertyModule.
 * Each request shows a yes/no confirmation or, when refused, a notice with the store's description
 * text. A confirmed buy runs the shared-logic command, shows the buy effect, logs the spend and
 * hides the window.
 */
using System;

using UnityDI;

using UnityEngine;

using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.UI;

namespace SpecialStore
{
    /// <summary>
    /// Основной класс со всей логикой VIP стора
    /// </summary>
    public class SpecialStore
    {
        /// <summary>
        /// Set by Setup and used by Show, Hide and both buy methods, so all of them need Setup to
        /// have run first.
        /// </summary>
        protected SpecialStoreView _view;
        protected CurrencyBehaviour _currencyBehaviour;

        /// <summary>
        /// Passed to analytics as the place the currency was spent; subclasses replace it.
        /// </summary>
        protected string _storeType = "Special store";
        /// <summary>
        /// Localization key for the refusal notice; subclasses replace it.
        /// </summary>
        protected string _descriptionKey = "NewYearEventDescription";

        [Dependency]
        protected MoneyModule _moneyModule;

        [Dependency]
        protected PropertyModule _propertyModule;

        [Dependency]
        protected DraviBex.UI.Gui _gui;

        public SpecialStore()
        {
            // Fills the [Dependency] fields, so the modules and Gui are usable from construction
            // on.
            ContainerHolder.Container.BuildUp(this);
        }

        /// <summary>
        /// Инициализация класса
        /// </summary>
        public virtual void Setup(SpecialStoreView view, CurrencyBehaviour currencyBehaviour)
        {
            // Unhooking the old view stops a reused store from reacting to a view it no longer
            // owns. It also means a second Setup with the same view leaves one subscription, not
            // two.
            if (_view != null)
            {
                _view.onWidgetPressed -= OnItemPressed;
                _view.onClosePressed -= Hide;
            }

            _view = view;
            _view.onWidgetPressed += OnItemPressed;
            _view.onClosePressed += Hide;
            _currencyBehaviour = currencyBehaviour;
        }

        /// <summary>
        /// Инициализация ИГРОВОЙ ЛОГИКИ. Вьюха инициализируется отдельным методом при открытии окна.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Answers from the loadout inventory by id alone.
        /// </summary>
        public virtual bool IsItemAlreadyBought(string id)
        {
            return BB_LodoutData.instance.inventory.HaveItem(id);
        }

        /// <summary>
        /// Нажатия на ячейки магазина
        /// </summary>
        /// <param name="widget">Ячейка магазина</param>
        public virtual void OnItemPressed(SpecialStoreWidget widget)
        {
            // A widget that carries a product goes straight to confirmation; when both are set,
            // the product wins.
            if (widget.product != null)
            {
                RequestBuyProduct(widget.product);
            }

            else if (widget.item != null)
            {
                // Items open a details screen first. With no cost, or no loadout entry for the id,
                // the press is logged and ignored.
                CurrencyState currencyState = _propertyModule.GetItemCost(widget.item.id);
                if (currencyState == null)
                {
                    Debug.LogError("Can't open IngameEventItemDetailsScreen becouse currencyState is null");
                    return;
                }

                var item = BB_LodoutData.instance.GetItemById(widget.item.id)?.GetComponentSafe<BB_Item>();
                if (item == null)
                {
                    Debug.LogError("Can't open IngameEventItemDetailsScreen because item is null: " + widget.item.id);
                    return;
                }

                // The buy request runs only from the details screen's callback, so the
                // confirmation dialog comes from that screen.
                var screen = _gui.Show<IngameEventItemDetailsScreen>(GuiScreenType.IngameEventItemDetails, false);
                screen.Init(_gui, widget.item.id, currencyState.Amount, currencyState.CurrencyType, () =>
                {
                    RequestBuyItem(widget.item);
                });

                screen.SetUiData(item.GetDisplayName(), item.GetIcon());
            }
        }

        /// <summary>
        /// Показать окно с магазином
        /// </summary>
        public virtual void Show()
        {
            _view.gameObject.SetActive(true);
        }

        /// <summary>
        /// Скрыть окно с магазином
        /// </summary>
        public virtual void Hide()
        {
            _view.gameObject.SetActive(false);
        }

        /// <summary>
        /// CanTradeCurrency chooses between a confirmation whose YES calls BuyProduct and a
        /// one-button notice that shows the store's description text. NO runs an empty action.
        /// </summary>
        public virtual void RequestBuyProduct(SpecialStoreProduct product)
        {
            if (_moneyModule.CanTradeCurrency(product.id))
            {
                GenericMessageBoxScreen.Show(new GenericMessageBoxDef()
                {
                    AutoHide = true,
                    ButtonAAction = () =>
                    {
                    },
                    ButtonALabel = I2.Loc.ScriptLocalization.Get("NO"),
                    ButtonBAction = () =>
                    {
                        BuyProduct(product);
                    },
                    ButtonBLabel = I2.Loc.ScriptLocalization.Get("YES"),
                    Caption = I2.Loc.ScriptLocalization.Get("WARNING"),
                    Description = I2.Loc.ScriptLocalization.Get("Buy this item?"),
                });
            }

            else
            {
                GenericMessageBoxScreen.Show(new GenericMessageBoxDef()
                {
                    AutoHide = true,
                    ButtonAAction = () =>
                    {
                    },
                    ButtonALabel = I2.Loc.ScriptLocalization.Get("YES"),
                    Caption = I2.Loc.ScriptLocalization.Get("WARNING"),
                    Description = I2.Loc.ScriptLocalization.Get(_descriptionKey),
                });
            }
        }

        /// <summary>
        /// Follows the same flow as RequestBuyProduct, but is gated by CanBuyProperty and ends in
        /// BuyItem.
        /// </summary>
        public virtual void RequestBuyItem(SpecialStoreItem item)
        {
            if (_propertyModule.CanBuyProperty(item.id))
            {
                GenericMessageBoxScreen.Show(new GenericMessageBoxDef()
                {
                    AutoHide = true,
                    ButtonAAction = () =>
                    {
                    },
                    ButtonALabel = I2.Loc.ScriptLocalization.Get("NO"),
                    ButtonBAction = () =>
                    {
                        BuyItem(item);
                    },
                    ButtonBLabel = I2.Loc.ScriptLocalization.Get("YES"),
                    Caption = I2.Loc.ScriptLocalization.Get("WARNING"),
                    Description = I2.Loc.ScriptLocalization.Get("Buy this item?"),
                });
            }

            else
            {
                GenericMessageBoxScreen.Show(new GenericMessageBoxDef()
                {
                    AutoHide = true,
                    ButtonAAction = () =>
                    {
                    },
                    ButtonALabel = I2.Loc.ScriptLocalization.Get("YES"),
                    Caption = I2.Loc.ScriptLocalization.Get("WARNING"),
                    Description = I2.Loc.ScriptLocalization.Get(_descriptionKey)
                });
            }
        }

        protected virtual void BuyProduct(SpecialStoreProduct product)
        {
            if (product == null)
            {
                return;
            }

            // The trade result decides only whether the effect plays; hiding and analytics follow
            // either way.
            bool productBought = SharedLogicCommand.MoneyModule.TradeCurrency(product.id);

            if (productBought)
            {
                _view.ShowBuyEffect(product.displayName, product.icon);
            }

            Hide();

            // Logs the printed currency and cost filled during Initialize, for example DOLLARS and
            // the trader cost for event products.
            Analytic.CurrencySpent(product.printedCurrency.ToString(), _storeType, product.id,
                product.printedCost.ToString(), AnalyticsHelpers.SessionNumber.ToString());
        }

        protected virtual void BuyItem(SpecialStoreItem item)
        {
            if (item == null)
            {
                return;
            }

            // What follows does not depend on this call's outcome; the effect depends only on
            // finding the loadout entry.
            SharedLogicCommand.PropertyModule.BuyProperty(item.id);

            var buyItem = BB_LodoutData.instance.GetItemById(item.id)?.GetComponentSafe<BB_Item>();
            if (buyItem != null)
            {
                _view.ShowBuyEffect(buyItem.GetDisplayName(), buyItem.GetIcon());
            }

            Analytic.CurrencySpent(item.printedCurrency.ToString(), _storeType, item.id,
                item.printedCost.ToString(), AnalyticsHelpers.SessionNumber.ToString());

            // Runs before Hide, so a handler still sees the window open.
            item.onItemBought?.Invoke();

            Hide();
        }
    }

    /// <summary>
    /// An inspector-configured entry for an item sold through PropertyModule. Id, size and offset
    /// come from serialized data, and the printed fields are set at runtime by the store's pricing.
    /// </summary>
    [Serializable]
    public class SpecialStoreItem
    {
        [SerializeField]
        private string _id;

        [SerializeField]
        private Vector2 _size;

        [SerializeField]
        private Vector2 _offset;

        [HideInInspector]
        public CurrencyType printedCurrency;

        [HideInInspector]
        public int printedCost;

        public string id
        {
            get { return _id; }
        }

        public Vector2 size
        {
            get { return _size; }
        }

        public Vector2 offset
        {
            get { return _offset; }
        }

        /// <summary>
        /// An optional callback run after BuyItem; Unity does not serialize delegate fields, so it
        /// is set only in code.
        /// </summary>
        public Action onItemBought;
    }

    /// <summary>
    /// An inspector-configured entry for a MoneyModule trader product. Its display name and icon
    /// feed the buy effect, and the printed cost and rewards are filled at runtime.
    /// </summary>
    [Serializable]
    public class SpecialStoreProduct
    {
        [SerializeField]
        private string _id;

        [SerializeField]
        private string _displayName;

        [SerializeField]
        private Sprite _icon;

        [SerializeField]
        private Vector2 _size;

        [SerializeField]
        private Vector2 _offset;

        [HideInInspector]
        public CurrencyType printedCurrency;

        [HideInInspector]
        public int printedSoftReward;

        [HideInInspector]
        public int printedHardReward;

        [HideInInspector]
        public int printedVipReward;

        [HideInInspector]
        public int printedCost;

        public string id
        {
            get { return _id; }
        }

        public string displayName
        {
            get { return _displayName; }
        }

        public Sprite icon
        {
            get { return _icon; }
        }

        public Vector2 size
        {
            get { return _size; }
        }

        public Vector2 offset
        {
            get { return _offset; }
        }
    }
}
