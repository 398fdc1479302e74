/*
 * Holds the premium shop configuration as a ScriptableObject, loaded lazily from Resources and
 * cached in a static field. Seven item lists are concatenated on demand into allItems, which
 * GetRewardByName searches by name; packages live in a separate list searched only by
 * GetPackageByName.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PremiumShopData", menuName = "Settings/PremiumShopData")]
public class PremiumShopData : ScriptableObject {
    private const string _path = @"PremiumShopData";
    static private PremiumShopData _instance;

    [SerializeField]
    public List<PremiumShopItem> goldShop;
    [SerializeField]
    public List<PremiumShopItem> silverShop;
    [SerializeField]
    public List<PremiumShopItem> premiumShop;

    [Space]
    [SerializeField]
    public List<PremiumShopItem> planes;
    [SerializeField]
    public List<PremiumShopItem> weapons;
    [SerializeField]
    public List<PremiumShopItem> materials;
    [SerializeField]
    public List<PremiumShopItem> other;

    [Header("Begginer Packages and etc")]
    public List<PremiumPackagesItem> _packagesList;

    List<PremiumShopItem> _allItems;
    public List<PremiumShopItem> allItems {
        get {
            // An empty result is treated like an unbuilt one, so with all seven lists empty the
            // list is rebuilt on every access.
            if (_allItems == null || _allItems.Count == 0) {
                BuildAllItems();
            }
            return _allItems;
        }
    }

    public static PremiumShopData instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<PremiumShopData>(_path);
            }
            if (_instance == null) {
                // Logged on each access while the asset stays missing, because the failed load
                // leaves _instance null and the load is retried next time.
                Debug.LogError("Can't load UOW_PremiumShop resource");
            }
            return _instance;
        }
    }

    public PremiumShopItem GetRewardByName(string name) {
        // Returns the first match in build order, so a name present in both goldShop and other
        // resolves to the goldShop entry; null when nothing matches.
        foreach (var item in allItems) {
            if (item.Name == name) {
                return item;
            }
        }

        return null;
    }

    public PremiumPackagesItem GetPackageByName(string rewardName) {
        foreach (PremiumPackagesItem item in _packagesList) {
            if (item.Name == rewardName) {
                return item;
            }
        }

        return null;
    }

    void BuildAllItems() {
        _allItems = new List<PremiumShopItem>();
        _allItems.AddRange(goldShop);
        _allItems.AddRange(silverShop);
        _allItems.AddRange(premiumShop);
        _allItems.AddRange(planes);
        _allItems.AddRange(weapons);
        _allItems.AddRange(materials);
        _allItems.AddRange(other);
    }
}
