using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hangar's item slider: shows the items of one category as tiles; selecting a tile tells the
/// tile, which equips its item.
/// </summary>
public class MainMenuUiAircraftSliderMenu : MonoBehaviour
{
    public Action<ItemClass> onSortCategoryChanged;

    private readonly Dictionary<BB_Item, MainMenuUiScrollViewItem> _tiles = new Dictionary<BB_Item, MainMenuUiScrollViewItem>();
    private ItemClass _sortCategory;

    public ItemClass SortCategory
    {
        get { return _sortCategory; }
        set
        {
            _sortCategory = value;
            if (onSortCategoryChanged != null)
            {
                onSortCategoryChanged(value);
            }
        }
    }

    public MainMenuUiScrollViewItem SelectedItem { get; private set; }

    public MainMenuUiScrollViewItem GetScrollViewWithItem(BB_Item item)
    {
        MainMenuUiScrollViewItem tile;
        return _tiles.TryGetValue(item, out tile) ? tile : null;
    }

    public void SelectScrollViewitem(MainMenuUiScrollViewItem tile)
    {
        SelectedItem = tile;
        if (tile != null)
        {
            tile.SendMessage("OnSelected");
        }
    }
}
