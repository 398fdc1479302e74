/*
 * Creates the upgrade dialog from a prefab on first use and relays its five button events to
 * public Action callbacks. ShowDialog activates the dialog, fills it with the given data,
 * subscribes to its events and to UpgradesController.onStateChanged so it redraws when the upgrade
 * state changes. HideDialog removes exactly those subscriptions. isDialogOpen guards both calls,
 * so repeated calls cannot add or remove the handlers twice. A separate coroutine waits for the
 * main menu and then shows a reusable "upgrade finished" popup.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ModernWarplanes.Upgrades {
	public class UpgradesDialogController : MonoBehaviour {
		[SerializeField] private UpgradesDialogView _dialogPrefab;
		[SerializeField] private UpgradeFinishedDialog _finishedPopupPrefab;
        
        public Action onHidePressed;
        public Action onCompletePressed;
        public Action onBuyPressed;
        public Action onSpeedUpPressed;
        public Action onSpeedUpByAdsPressed;

		        
		private UpgradesDialogView _dialog;
		private UpgradeFinishedDialog _finishedPopup;
		private UpgradesController.UpgradeFullData _upgradeData;

		/// <summary>
		/// Instantiates the dialog on first access and keeps it inactive until ShowDialog turns it
		/// on, so later calls reuse the same instance.
		/// </summary>
		private UpgradesDialogView dialog {
			get {
				if (_dialog == null) {
					_dialog = Instantiate(_dialogPrefab);
					_dialog.gameObject.SetActive(false);
				}
				return _dialog;
			}
		}

        public bool isDialogOpen {get; private set;}

        /// <summary>
        /// Notifies the listener first and then hides, so the callback still sees isDialogOpen as
        /// true.
        /// </summary>
        public void OnHidePressed() {
            if (onHidePressed != null) {
                onHidePressed();
            }
            HideDialog();
        }

        public void OnCompletePressed() {
            if (onCompletePressed != null) {
                onCompletePressed();
            }
        }

        public void OnBuyPressed() {
            if (onBuyPressed != null) {
                onBuyPressed();
            }
        }

        public void OnSpeedupPressed() {
            if (onSpeedUpPressed != null) {
                onSpeedUpPressed();
            }
        }
        
        public void OnSpeedupByAdsPressed() {
            if (onSpeedUpByAdsPressed != null) {
                onSpeedUpByAdsPressed();
            }
        }

        public void ShowDialog(UpgradesController.UpgradeFullData upgradeData) {
            // A second call while the dialog is open is ignored entirely: the stored data is not
            // replaced, and no handler is added again, which would otherwise make every callback
            // fire twice.
            if (isDialogOpen) {
                return;
            }
            dialog.gameObject.SetActive(true);
            _upgradeData = upgradeData;

            dialog.Initialize(upgradeData);
            dialog.onHidePressed += OnHidePressed;
            dialog.onCompletePressed += OnCompletePressed;
            dialog.onUpgradePressed += OnBuyPressed;
            dialog.onForcePressed += OnSpeedupPressed;
            dialog.onForceByAdsPressed += OnSpeedupByAdsPressed;
            
            // From now on, every state change redraws the dialog from _upgradeData rather than
            // from the argument passed here.
            UpgradesController.instance.onStateChanged += ReinitializeDialog;
            isDialogOpen = true;

        }

        /// <summary>
        /// Only stores the data, with no redraw; the dialog shows it at the next
        /// ReinitializeDialog, either from a state change or from a direct call.
        /// </summary>
        public void UpdateData(UpgradesController.UpgradeFullData data) {
            _upgradeData = data;
        }

        public void ReinitializeDialog() {
            dialog.Initialize(_upgradeData);
        }
        
        public void HideDialog() {
            if (!isDialogOpen) {
                return;
            }
            // Uses the field directly: while isDialogOpen is true, ShowDialog has already created
            // _dialog through the property.
            _dialog.gameObject.SetActive(false);
            _dialog.onHidePressed -= OnHidePressed;
            _dialog.onCompletePressed -= OnCompletePressed;
            _dialog.onUpgradePressed -= OnBuyPressed;
            _dialog.onForcePressed -= OnSpeedupPressed;
            _dialog.onForceByAdsPressed -= OnSpeedupByAdsPressed;
            UpgradesController.instance.onStateChanged -= ReinitializeDialog;
            isDialogOpen = false;
        }

        /// <summary>
        /// Must run as a coroutine. It checks every 2 seconds until the main menu is active, then
        /// shows the popup, creating it only once. The hide handler is attached on each show and
        /// detached in HideUpgradeFinishPopup.
        /// </summary>
        public IEnumerator PrepareUpgradeFinishPopup(string name, int level) {
            while (!Utilities.IsMainMenu()) {
                yield return new WaitForSeconds(2);
            }
            if (_finishedPopup == null) {
                _finishedPopup = Instantiate(_finishedPopupPrefab);
            }
            _finishedPopup.gameObject.SetActive(true);
            _finishedPopup.Show(name, level);
            _finishedPopup.onHidePressed += HideUpgradeFinishPopup;
        }

        private void HideUpgradeFinishPopup() {
               _finishedPopup.onHidePressed -= HideUpgradeFinishPopup;
               _finishedPopup.gameObject.SetActive(false);
        }
	}
}
