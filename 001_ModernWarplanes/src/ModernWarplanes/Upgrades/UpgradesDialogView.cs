/*
 * Draws one upgrade item: its icon, a header, stat sliders chosen by item class, and the action
 * buttons that fit UpgradesController's current state. Initialize can be called again at any time;
 * sliders are returned to a pool and reused instead of being destroyed. The public On*Pressed
 * methods only raise matching events, which UpgradesDialogController subscribes to. Awake fills
 * _propertyModule through the DI container and finds the text label of the ads button.
 */
using System;
using System.Collections.Generic;
using ModernWarplanes.Definitions;
using UnityDI;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace ModernWarplanes.Upgrades {
	public class UpgradesDialogView : MonoBehaviour {
		/// <summary>
		/// Filled by ContainerHolder.Container.BuildUp in Awake; it is needed to choose the
		/// currency for the upgrade price.
		/// </summary>
		[Dependency]
		private PropertyModule _propertyModule;
		[SerializeField] private UpgradesStateHeader _header;
		[SerializeField] private Image _itemImg;
		[Space]
		[SerializeField] private Transform _parameteresContainer;
		[SerializeField] private BonusSlider _parameterSliderPrefab;
		/// <summary>
		/// Sliders shown at the moment. _parameterSlidersPool holds the hidden ones that are
		/// waiting for reuse.
		/// </summary>
		[SerializeField] private List<BonusSlider> _parameterSliders = new List<BonusSlider>();
		private List<BonusSlider> _parameterSlidersPool = new List<BonusSlider>();
		
		[Header("Buttons")]
		[SerializeField] private ButtonWithCurrency _upgradeBtn;
		[SerializeField] private ButtonWithCurrency _forceBtn;		
		[SerializeField] private Button _forceByAdsBtn;
		[SerializeField] private Button _completeBtn;
		[SerializeField] private Button _closeBtn;

		private Text _forceByAdsBtnText;
		
		private Tutorial.MenuTutorial _menuTutorial;


		public event Action onHidePressed;
		public event Action onCompletePressed;
		public event Action onUpgradePressed;
		public event Action onForcePressed;
		public event Action onForceByAdsPressed;

		/// <summary>
		/// Calls the header, the sliders and the buttons in turn, all from the same data and the
		/// current controller state.
		/// </summary>
		public void Initialize(UpgradesController.UpgradeFullData data) {
			_itemImg.sprite = data.productItem.GetIcon();

			InitializeHeader(data.productItem.GetDisplayName(), (int)data.playerItem.level);
			InitializeParameteres(data);
			InitializeButtons(data);
		}

		public void OnHidePressed() {
			if (onHidePressed != null) { onHidePressed(); }
		}

		public void OnCompletePressed() {
			if (onCompletePressed != null) { onCompletePressed(); }
		}

		public void OnUpgradePressed() {
			if (onUpgradePressed != null) { onUpgradePressed(); }
		}

		public void OnForcePressed() {
			if (onForcePressed != null) { onForcePressed(); }
		}
		
		public void OnForceByAdsPressed() {
			if (onForceByAdsPressed != null) { onForceByAdsPressed(); }
		}

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);

			// Takes the ads button's second child as its label; InitializeButtons rewrites that
			// Text in the Upgrading state.
			Transform textTr = _forceByAdsBtn.transform.GetChild(1);
			if (textTr != null) {
				_forceByAdsBtnText = textTr.GetComponentSafe<Text>();
			}
		}

		private void InitializeHeader(string name, int level) {
			_header.Initialize(name, level);
		}

		/// <summary>
		/// Clears the earlier sliders first, so each call shows only this item's stats. Limits
		/// entry 0 gives the slider minimums and entry 1 the maximums. When infoNext is null, each
		/// next value becomes 0, which AddParameter treats as having no next level.
		/// </summary>
		private void InitializeParameteres(UpgradesController.UpgradeFullData data) {
            ResetSliders();
            
			Limits limitMin = DefinitionsContainer.instance.data.limits[0];
            Limits limitMax = DefinitionsContainer.instance.data.limits[1];

			if (data.productItem._itemClass == ItemClass.SHIP ) {
				PlaneInfo info = data.info as PlaneInfo;
				PlaneInfo infoNext = data.infoNext as PlaneInfo;
				float nextHp = infoNext != null ? infoNext.hp : 0;
				float nextMaxSpeed = infoNext != null ? infoNext.metricsSpeedMax : 0;

				AddParameter(UpgradesController.AllUpgrades.hp, info.hp, nextHp, limitMin.hp, limitMax.hp);
				AddParameter(UpgradesController.AllUpgrades.speed, info.metricsSpeedMax, nextMaxSpeed, limitMin.speed, limitMax.speed);
			} else if (data.productItem._itemClass == ItemClass.PRIMARYWEAPON) {
				CannonInfo info = data.info as CannonInfo;
				CannonInfo infoNext = data.infoNext as CannonInfo;
				float nextShowingDmg = infoNext != null ? infoNext.showingDmg : 0;

				AddParameter(UpgradesController.AllUpgrades.damage, info.showingDmg, nextShowingDmg, 
				             limitMin.cannonDmg, limitMax.cannonDmg, round:2);

				// Overheat and its limits are all multiplied by 100 so the slider range matches
				// the value shown; for example 0.35 is shown as 35.
				int showingOverheaMult = 100;
				float nextOverheat = infoNext != null ? infoNext.overheat : 0;
				AddParameter(UpgradesController.AllUpgrades.overheat, info.overheat * showingOverheaMult, nextOverheat * showingOverheaMult, 
				             limitMin.cannonOverheat * showingOverheaMult, limitMax.cannonOverheat * showingOverheaMult, round:2, isInverse: true);
			} else if (data.productItem._itemClass == ItemClass.SECONDARYWEAPON) {
				MissleInfo info = data.info as MissleInfo;
				MissleInfo infoNext = data.infoNext as MissleInfo;
				float nextShowingDmg = infoNext != null ? infoNext.showingDmg : 0;
				float nextReloadTime = infoNext != null ? infoNext.reloadTime : 0;
				float nextAmmo = infoNext != null ? infoNext.ammo : 0;
				
				AddParameter(UpgradesController.AllUpgrades.damage, info.showingDmg, nextShowingDmg, 
				             limitMin.missileDmg, limitMax.missileDmg, round:2);
				AddParameter(UpgradesController.AllUpgrades.reloadTime, info.reloadTime, nextReloadTime, 
				             limitMin.missileReloadTime, limitMax.missileReloadTime, round:2, isInverse: true);
				AddParameter(UpgradesController.AllUpgrades.ammo, info.ammo, nextAmmo, 
				             limitMin.missileAmmo, limitMax.missileAmmo);
				
			} else if (data.productItem._itemClass == ItemClass.ABILITY ) {
				TrapInfo info = data.info as TrapInfo;
				TrapInfo infoNext = data.infoNext as TrapInfo;
				float nextDmgResist = infoNext != null ? infoNext.damageResist : 0;
				float nextCd = infoNext != null ? infoNext.cooldown : 0;
				float nextCharges = infoNext != null ? infoNext.charges : 0;
				float nextAmmo = infoNext != null ? infoNext.ammo : 0;

				// The damage resistance fraction is scaled to a percentage (0.25 becomes 25) and
				// shown with useProcent.
				AddParameter(UpgradesController.AllUpgrades.damageResist, info.damageResist * 100, nextDmgResist * 100, 
				             limitMin.damageResist * 100, limitMax.damageResist * 100, round:2, useProcent: true);
				AddParameter(UpgradesController.AllUpgrades.reloadTime, info.cooldown, nextCd, limitMin.trapCooldown, limitMax.trapCooldown, round: 1, isInverse: true);
				AddParameter(UpgradesController.AllUpgrades.charges, info.charges, nextCharges, limitMin.charges, limitMax.charges);
				AddParameter(UpgradesController.AllUpgrades.ammo, info.ammo, nextAmmo, limitMin.trapAmmo, limitMax.trapAmmo);
			}
		}

		/// <summary>
		/// In the Completed state the slider shows the level just reached, using next if it is
		/// non-zero, with no bonus. Otherwise it shows current, with a bonus of next minus current.
		/// Example with round 2, current 120.456 and next 130.2: Value is 120.46 and bonus is 9.74.
		/// A next value of 0 is treated the same as null.
		/// </summary>
		private void AddParameter(
			UpgradesController.AllUpgrades upgrade, 
			float current, 
			float? next, 
			float min, 
			float max, 
			int round = 0, 
			bool isInverse = false, 
			bool useProcent = false
		) {
			BonusSlider slider = GetSlider();

            slider.isInverse = isInverse;
            slider.useProcent = useProcent;
			// The localization key is "upgrade_" followed by the enum value's name, such as
			// "upgrade_hp".
			slider.name.text = I2.Loc.ScriptLocalization.Get("upgrade_" + upgrade);
			slider._slider.minValue = min;
			slider._slider.maxValue = max;

			if (UpgradesController.instance.state == UpgradesController.State.Completed) {
				if (next.HasValue && (next.Value != 0)) {
					slider.Value = (float)Math.Round((double)next, round);
				} else {
					slider.Value = (float)Math.Round((double)current, round);
				}
				slider.bonusValue = 0;
			} else {
				slider.Value = (float)Math.Round((double)current, round);
				if (next.HasValue && (next.Value != 0)) {
					slider.bonusValue = (float)Math.Round((double)(next - current), round);
				} else {
					slider.bonusValue = 0;
				}
			}

			slider.SetIcon(UpgradeIcons.instance.GetIconByType(upgrade));
		}

		/// <summary>
		/// Takes the last slider from the pool, or creates a new one under the container when the
		/// pool is empty. It then marks the slider as shown.
		/// </summary>
		private BonusSlider GetSlider() {
			BonusSlider slider = null;

			if (_parameterSlidersPool.Count == 0) {
				slider = Instantiate(_parameterSliderPrefab, _parameteresContainer);
			} else {
				slider = _parameterSlidersPool[_parameterSlidersPool.Count - 1];
				_parameterSlidersPool.RemoveAt(_parameterSlidersPool.Count - 1);
			}

			slider.gameObject.SetActive(true);
            _parameterSliders.Add(slider);

			return slider;
		}

        /// <summary>
        /// Moves every shown slider from the end of the list into the pool and hides it; nothing is
        /// destroyed.
        /// </summary>
        private void ResetSliders() {
            while (_parameterSliders.Count > 0) {
                _parameterSlidersPool.Add(_parameterSliders[_parameterSliders.Count - 1]);
                _parameterSliders[_parameterSliders.Count - 1].gameObject.SetActive(false);
                _parameterSliders.RemoveAt(_parameterSliders.Count - 1);
            }
        }

		/// <summary>
		/// Hides all four action buttons first. The close button appears only at max level, and
		/// then no other button appears. In Waiting, the price is hardCost when the preferred
		/// currency is Greens, and softCost otherwise. In Upgrading, the speed-up costs forceCost
		/// in Greens, and the ads label shows minutes as a float, so 90 seconds shows as 1.5m. In
		/// Completed, only the complete button is shown.
		/// </summary>
		private void InitializeButtons(UpgradesController.UpgradeFullData data) {
			_upgradeBtn.gameObject.SetActive(false);
			_forceBtn.gameObject.SetActive(false);
			_forceByAdsBtn.gameObject.SetActive(false);
			_completeBtn.gameObject.SetActive(false);

            bool isMaxLevel = UpgradesController.instance.IsMaxLevel(data.playerItem);
			_closeBtn.gameObject.SetActive(isMaxLevel);

			if (isMaxLevel) {
				return;
			}
			
			switch (UpgradesController.instance.state) {
			case UpgradesController.State.Waiting:
				_upgradeBtn.gameObject.SetActive(true);
				CurrencyType currency = _propertyModule.PrefferedCurrency(data.infoNext.propertyId);
				int price = currency == CurrencyType.Greens ? data.infoNext.hardCost : data.infoNext.softCost;
				_upgradeBtn.Initialize(I2.Loc.ScriptLocalization.Get("upgrade"), currency, price);
				// While the menu tutorial is unfinished, the upgrade button pulses to draw
				// attention.
				if (menuTutorial != null && !menuTutorial.isTutorialFinished) {
					_upgradeBtn.gameObject.AddPulseToObj(2f);
				}
				break;
			case UpgradesController.State.Upgrading:
				_forceBtn.gameObject.SetActive(true);
				_forceByAdsBtn.gameObject.SetActive(CanShowForceByAds());
				_forceBtn.Initialize(I2.Loc.ScriptLocalization.Get("upgrade_speedup"), CurrencyType.Greens, 
				                    UpgradesController.instance.forceCost);
				float adsForceMinutes = UpgradesController.instance.adsForceSeconds / 60f;
				_forceByAdsBtnText.text = I2.Loc.ScriptLocalization.Get("upgrade_speedup") + " <size=\"20\">(" + adsForceMinutes + "m</size>)";

				if (menuTutorial != null && !menuTutorial.isTutorialFinished) {
					_forceBtn.gameObject.AddPulseToObj(2f);
				}
				break;
			case UpgradesController.State.Completed:
				_completeBtn.gameObject.SetActive(true);
				break;
			}
		}

		/// <summary>
		/// Looks up the tutorial with FindObjectOfType. If none exists, the field stays null and
		/// the search runs again on every access.
		/// </summary>
		private Tutorial.MenuTutorial menuTutorial {
			get {
				if (_menuTutorial == null) {
					_menuTutorial = FindObjectOfType<Tutorial.MenuTutorial>();
				}
				return _menuTutorial;
			}
		}

		/// <summary>
		/// The ads speed-up is offered when no tutorial exists or once it is finished.
		/// </summary>
		private bool CanShowForceByAds() {
			return menuTutorial == null || menuTutorial.isTutorialFinished;
		}
	}
}
