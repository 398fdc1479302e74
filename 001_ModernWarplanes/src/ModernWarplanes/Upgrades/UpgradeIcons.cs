using UnityEngine;

namespace ModernWarplanes.Upgrades
{
    /// <summary>
    /// The icon of each upgradable stat, in the order of UpgradesController.AllUpgrades.
    /// </summary>
    public class UpgradeIcons : MonoBehaviour
    {
        public static UpgradeIcons instance;

        public Sprite[] _icons = new Sprite[0];

        void Awake()
        {
            instance = this;
        }

        public Sprite GetIconByType(UpgradesController.AllUpgrades upgrade)
        {
            int index = (int)upgrade;
            return index < _icons.Length ? _icons[index] : null;
        }
    }
}
