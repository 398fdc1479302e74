/*
 * Shows the upgrade time text while enabled and rebuilds it on each upgrade state change. In
 * Waiting it shows the fixed selected duration, hidden when that is zero. In Upgrading a coroutine
 * rewrites the remaining time every second. In Completed the text is hidden. OnEnable and
 * OnDisable pair the state-change subscription and stop any running timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ModernWarplanes.Upgrades {
	public class UpgradesTimer : MonoBehaviour {
		[SerializeField] private Text _upgradeTime;

		private Coroutine _upgradingTimerCoroutine;

		/// <summary>
		/// Stops any running timer first, so repeated state changes never leave two loops writing
		/// the same text.
		/// </summary>
		public void InitializeTimer() {
			if (_upgradingTimerCoroutine != null) {
				StopCoroutine(_upgradingTimerCoroutine);
			}
			_upgradingTimerCoroutine = null;

			if (UpgradesController.instance.state == UpgradesController.State.Waiting) {
				_upgradeTime.gameObject.SetActive((UpgradesController.instance.selectedUpgradingTime.TotalSeconds >
				                                   0));
				_upgradeTime.text = string.Format(I2.Loc.ScriptLocalization.Get("upgrade_time"),
					"<color=\"#FF8E00FF\">" + Utilities.TimeStampToTime(UpgradesController.instance.selectedUpgradingTime) +
					"</color>");
			} else if (UpgradesController.instance.state == UpgradesController.State.Upgrading) {
				_upgradeTime.gameObject.SetActive(true);
				_upgradingTimerCoroutine = StartCoroutine(StartUpgradingTimer());
			} else if (UpgradesController.instance.state == UpgradesController.State.Completed) {
				_upgradeTime.gameObject.SetActive(false);
			}
		}

		private void OnEnable() {
			InitializeTimer();
			UpgradesController.instance.onStateChanged += InitializeTimer;
		}

		private void OnDisable() {
			if (_upgradingTimerCoroutine != null) {
				StopCoroutine(_upgradingTimerCoroutine);
			}
			_upgradingTimerCoroutine = null;
			UpgradesController.instance.onStateChanged -= InitializeTimer;
		}

		/// <summary>
		/// Loops forever, rereading upgradingTime each second; it ends only through StopCoroutine
		/// or when the object is disabled.
		/// </summary>
		private IEnumerator StartUpgradingTimer() {
			while (true) {
				_upgradeTime.text = string.Format(I2.Loc.ScriptLocalization.Get("upgrade_time"), "<color=\"#FF8E00FF\">" +
				                                                                                     Utilities.TimeStampToTime(UpgradesController.instance.upgradingTime) + "</color>");
				yield return new WaitForSeconds(1);
			}
		}
	}
}
