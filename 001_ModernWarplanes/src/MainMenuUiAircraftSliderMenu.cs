using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hangar's item slider: a tile for each item of the chosen category; selecting a tile tells
/// the tile, which equips its item.
/// </summary>
public class MainMenuUiAircraftSliderMenu : MonoBehaviour
{
    public MainMenuUiAircraftSliderItem _tilePrefab;
    public Transform _content;

    public Action<ItemClass> onSortCategoryChanged;

    private readonly Dictionary<BB_Item, MainMenuUiAircraftSliderItem> _tiles = new Dictionary<BB_Item, MainMenuUiAircraftSliderItem>();
    private ItemClass _sortCategory;

    public ItemClass SortCategory
    {
        get { return _sortCategory; }
        set
        {
            _sortCategory = value;
            ShowTiles();
            if (onSortCategoryChanged != null)
            {
                onSortCategoryChanged(value);
            }
        }
    }

    public MainMenuUiAircraftSliderItem SelectedItem { get; private set; }

    void Start()
    {
        ShowTiles();
    }

    /// <summary>
    /// Makes a tile for each of the loadout's items of the category, with its nation's flag.
    /// </summary>
    private void ShowTiles()
    {
        foreach (MainMenuUiAircraftSliderItem tile in _tiles.Values)
        {
            Destroy(tile.gameObject);
        }
        _tiles.Clear();
        BB_NationBehaviour nations = FindObjectOfType<BB_NationBehaviour>();
        foreach (GameObject itemObject in BB_LodoutData.instance.Items)
        {
            BB_Item item = itemObject.GetComponentSafe<BB_Item>();
            if (item._itemClass != _sortCategory)
            {
                continue;
            }
            MainMenuUiAircraftSliderItem tile = Instantiate(_tilePrefab, _content);
            tile.Menu = this;
            tile.Ship = item;
            tile.Nation = nations != null ? nations.GetNation(item._nation) : null;
            _tiles[item] = tile;
        }
    }

    public MainMenuUiAircraftSliderItem GetScrollViewWithItem(BB_Item item)
    {
        MainMenuUiAircraftSliderItem tile;
        return _tiles.TryGetValue(item, out tile) ? tile : null;
    }

    public void SelectScrollViewitem(MainMenuUiAircraftSliderItem tile)
    {
        SelectedItem = tile;
        if (tile != null)
        {
            tile.OnSelected();
        }
    }
}
