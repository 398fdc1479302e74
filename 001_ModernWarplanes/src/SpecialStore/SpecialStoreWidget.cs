/*
 * Fills a store tile's name and price texts from either a store item or a product, and passes its
 * button press to onPressed along with the tile itself, so one handler can serve many tiles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SpecialStore
{
    /// <summary>
    /// A tile of the special store: an item or a currency pack with its printed price.
    /// </summary>
    public class SpecialStoreWidget : MonoBehaviour
    {
        public Text _name;
        public Text _price;

        public Action<SpecialStoreWidget> onPressed;

        /// <summary>
        /// Only the Initialize overload that was called sets its property; the other keeps its
        /// earlier value, which is null on a fresh tile.
        /// </summary>
        public SpecialStoreItem item { get; private set; }

        public SpecialStoreProduct product { get; private set; }

        public void Initialize(SpecialStoreItem storeItem)
        {
            item = storeItem;
            // The item's id, not a display name, is shown as its name.
            _name.text = storeItem.id;
            _price.text = storeItem.printedCost + " " + storeItem.printedCurrency;
        }

        public void Initialize(SpecialStoreProduct storeProduct)
        {
            product = storeProduct;
            _name.text = storeProduct.displayName;
            _price.text = storeProduct.printedCost + " " + storeProduct.printedCurrency;
        }

        public void OnPressed()
        {
            if (onPressed != null)
            {
                onPressed(this);
            }
        }
    }
}
