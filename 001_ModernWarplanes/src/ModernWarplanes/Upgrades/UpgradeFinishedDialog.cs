using System;
using UnityEngine;
using UnityEngine.UI;

namespace ModernWarplanes.Upgrades
{
    /// <summary>
    /// The popup that tells an upgrade has finished: the item's name and its new level (callers
    /// pass the level the upgrade started from).
    /// </summary>
    public class UpgradeFinishedDialog : MonoBehaviour
    {
        public Text _name;
        public Text _level;

        public Action onHidePressed;

        public void Show(string itemName, int level)
        {
            _name.text = itemName;
            _level.text = (level + 1).ToString();
        }

        public void OnHidePressed()
        {
            if (onHidePressed != null)
            {
                onHidePressed();
            }
        }
    }
}
