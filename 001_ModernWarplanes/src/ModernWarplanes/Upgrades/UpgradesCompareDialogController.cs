using System;
using UnityEngine;
using UnityEngine.UI;

namespace ModernWarplanes.Upgrades
{
    /// <summary>
    /// Shown when an upgrade is chosen while another runs: finish the running one, or buy the new
    /// one and finish it at once.
    /// </summary>
    public class UpgradesCompareDialogController : MonoBehaviour
    {
        public GameObject _dialog;
        public Text _currentName;
        public Text _selectedName;

        public Action OnForceCurrentPressed;
        public Action onBuyNewPressed;

        public bool isDialogOpen { get; private set; }

        public void ShowDialog(UpgradesController.UpgradeFullData current, UpgradesController.UpgradeFullData selected)
        {
            _currentName.text = current.itemId;
            _selectedName.text = selected.itemId;
            _dialog.SetActive(true);
            isDialogOpen = true;
        }

        public void HideDialog()
        {
            _dialog.SetActive(false);
            isDialogOpen = false;
        }

        public void OnForceCurrentButton()
        {
            if (OnForceCurrentPressed != null)
            {
                OnForceCurrentPressed();
            }
        }

        public void OnBuyNewButton()
        {
            if (onBuyNewPressed != null)
            {
                onBuyNewPressed();
            }
        }
    }
}
