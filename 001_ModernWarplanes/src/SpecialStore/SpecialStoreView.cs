/*
 * Builds one widget per product and item under a shared parent. It forwards their presses, and
 * close requests from the button or the Escape key, to the two callbacks the store subscribes to
 * in Setup. On enable it sets the caption and description from localization keys, hiding either
 * one when its lookup is empty. It then applies the header icon sprite and resets the header
 * colour. Buy effects reuse the one held by the MainMenuUiBehaviour found in Awake.
 */
using System;
using System.Collections.Generic;

using UnityDI;

using UnityEngine;
using UnityEngine.UI;

using DraviBex.SharedLogicClient;

namespace SpecialStore
{
    /// <summary>
    /// Вьюха обработчика VIP стора
    /// </summary>
    public class SpecialStoreView : MonoBehaviour
    {
        public Action<SpecialStoreWidget> onWidgetPressed;
        public Action onClosePressed;

        [SerializeField]
        private Text _caption;

        [SerializeField]
        private Image _headerBg;

        [SerializeField]
        private List<Image> _headerIcons;

        [Space]
        [SerializeField]
        private Text _description;

        [SerializeField]
        private Transform _itemsParent;

        [SerializeField]
        private SpecialStoreWidget _storeWidget;

        [Space]
        [SerializeField]
        private string _defaultCaptionKey;

        [SerializeField]
        private string _defaultDescriptionKey;

        [SerializeField]
        private Color _defaultHeaderColor;

        [SerializeField]
        private Sprite _headerIconSprite;

        private MainMenuUiBuyEffect _buyEffect;
        private MainMenuUiBehaviour _uiBehaviour;

        /// <summary>
        /// Products are instantiated before items, so they come first among the parent's children;
        /// nothing is cleared, so repeat calls add duplicates.
        /// </summary>
        public virtual void CreateItems(List<SpecialStoreItem> items, List<SpecialStoreProduct> products)
        {
            foreach (SpecialStoreProduct product in products)
            {
                SpecialStoreWidget widget = Instantiate<SpecialStoreWidget>(_storeWidget, _itemsParent);
                widget.Initialize(product);
                widget.onPressed += OnWidgetPressed;
            }

            foreach (SpecialStoreItem item in items)
            {
                SpecialStoreWidget widget = Instantiate<SpecialStoreWidget>(_storeWidget, _itemsParent);
                widget.Initialize(item);
                widget.onPressed += OnWidgetPressed;
            }
        }

        public void OnWidgetPressed(SpecialStoreWidget widget)
        {
            onWidgetPressed?.Invoke(widget);
        }

        public void OnClosePressed()
        {
            onClosePressed?.Invoke();
        }

        /// <summary>
        /// Does nothing when Awake found no MainMenuUiBehaviour or it had no buy effect.
        /// </summary>
        public void ShowBuyEffect(string name, Sprite sprite)
        {
            if (_buyEffect != null)
            {
                _buyEffect.gameObject.SetActive(true);
                _buyEffect.StartEffect(name, sprite);
            }
        }

        #region MonoBehaviour

        protected virtual void Awake()
        {
            // FindObjectOfType gives null when the scene has no active instance, which leaves
            // _buyEffect unset.
            _uiBehaviour = FindObjectOfType<MainMenuUiBehaviour>();
            if (_uiBehaviour != null)
            {
                _buyEffect = _uiBehaviour.buyEffect;
            }
        }

        protected virtual void OnEnable()
        {
            UpdateHeaderCaption();
            UpdateDescriptionCaption();
            UpdateHeaderIcons();
            _headerBg.color = _defaultHeaderColor;
        }

        /// <summary>
        /// Escape is checked every frame while the view is active and raises the same callback as
        /// the close button.
        /// </summary>
        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onClosePressed?.Invoke();
            }
        }

        #endregion

        #region Update captions

        protected virtual void UpdateHeaderCaption()
        {
            string translation = I2.Loc.ScriptLocalization.Get(_defaultCaptionKey);
            // When the lookup comes back null or empty, the caption object is hidden rather than
            // showing a blank label.
            _caption.gameObject.SetActive(!string.IsNullOrEmpty(translation));
            _caption.text = translation;
        }

        protected virtual void UpdateHeaderIcons()
        {
            // Without a configured sprite, the header icons keep whatever sprites they already
            // had.
            if (_headerIconSprite != null)
            {
                foreach (Image headerIcon in _headerIcons)
                {
                    headerIcon.sprite = _headerIconSprite;
                }
            }
        }

        protected virtual void UpdateDescriptionCaption()
        {
            string translation = I2.Loc.ScriptLocalization.Get(_defaultDescriptionKey);
            _description.gameObject.SetActive(!string.IsNullOrEmpty(translation));
            _description.text = translation;
        }

        #endregion
    }
}
