/*
 * Fills the upgrade dialog header with the current level and a caption that depends on
 * UpgradesController's state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ModernWarplanes.Upgrades {
	public class UpgradesStateHeader : MonoBehaviour {
		[SerializeField] private Text _currentLevel;
		[SerializeField] private Text _caption;
		/// <summary>
		/// The target level, level + 1, is put into the localized format string; for level 3 that
		/// gives 4. Completed shows no number, and any other state leaves the caption unchanged.
		/// </summary>
		public void Initialize(string name, int level) {
            _currentLevel.text = level.ToString();

			if (UpgradesController.instance.state == UpgradesController.State.Waiting) {
                _caption.text = name + ": " + string.Format(I2.Loc.ScriptLocalization.Get("upgrade_to_level"), level + 1);
			} else if (UpgradesController.instance.state == UpgradesController.State.Upgrading) {
                _caption.text = name + ": " + string.Format(I2.Loc.ScriptLocalization.Get("upgrading_to_level"), level + 1);
			} else if (UpgradesController.instance.state == UpgradesController.State.Completed) {
                _caption.text = name + ": " + I2.Loc.ScriptLocalization.Get("has_been_upgraded");
			}
		}
	}
}
