/*
 * Drives a rename dialog. On enable it fills the input with the current player name and sets up
 * the priced rename button. The rename press validates the typed name before asking for
 * confirmation. A valid name goes through a confirmation box whose accept callback performs the
 * change through the shared-logic command. When a paid rename cannot be afforded, the dialog opens
 * the currency packs instead and closes. Scene helpers (message box, currency, transfer) are found
 * lazily and cached, while the identity module is injected in Awake before OnEnable reads it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityDI;

public class SwapNameDialogView : MonoBehaviour {
    [SerializeField] private InputField _input;
    [SerializeField] private ButtonWithCurrency _renameBtn;
    [Space]
    [SerializeField] private Text _statusText;
    [SerializeField] private Text _firstTimeTxt;
    [Space]
    [SerializeField] private Color _standartStatusColor;
    [SerializeField] private Color _errorStatusColor;
    [SerializeField] private Color _successStatusColor;

    [Dependency] private DraviBex.SharedLogic.Modules.PlayerIdentityModule _identityModule;

    /// <summary>
    /// Lazily cached scene lookup; if no instance exists, the field stays null and every access
    /// searches the scene again.
    /// </summary>
    MainMenuUiMessageBox _messageBox;
    MainMenuUiMessageBox messageBox {
        get {
            if (_messageBox == null) {
                _messageBox = FindObjectOfType<MainMenuUiMessageBox>();
            }
            return _messageBox;
        }
    }
    CurrencyBehaviour _currency;
    CurrencyBehaviour currency {
        get {
            if (_currency == null) {
                _currency = FindObjectOfType<CurrencyBehaviour>();
            }
            return _currency;
        }
    }
    MainMenuUiTransfer _transfer;
    MainMenuUiTransfer transfer {
        get {
            if (_transfer == null) {
                _transfer = FindObjectOfType<MainMenuUiTransfer>();
            }
            return _transfer;
        }
    }

    private const string _changedNameKey = "WasChangedName";

    private void Awake() {
        // Injects _identityModule; Awake runs before the first OnEnable, so InitializeOffer can
        // read the module there.
        ContainerHolder.Container.BuildUp(this);
    }

    private void OnEnable() {
        if (PlayerName.instance != null) {
            _input.text = PlayerName.instance.Name;
        }

        _statusText.text = I2.Loc.ScriptLocalization.Get("CanEditNickname");
        _statusText.color = _standartStatusColor;

        InitializeOffer();
    }

    public void OnUpdateNamePressed() {
        if (PlayerName.instance == null) { return; }

        // Only a correct name moves on to confirmation; duplicate and empty names just show an
        // error status, and any other status is ignored silently.
        switch (PlayerName.instance.GetNameStatus(_input.text)) {
            case PlayerName.NameStatus.correct:
                TryUpdateName();
                break;
            case PlayerName.NameStatus.duplicate:
                UpdateStatus(PlayerName.NameStatus.duplicate);
                break;
            case PlayerName.NameStatus.empty:
                UpdateStatus(PlayerName.NameStatus.empty);
                break;
            default:
                break;
        }
    }

    public void OnHidePressed() {
        Hide();
    }

    private void Hide() {
        gameObject.SetActive(false);
    }

    private void InitializeOffer() {
        // The first-time label is visible only while WasBought is false; the button shows the
        // module's cost in Money either way.
        _firstTimeTxt.gameObject.SetActive(!_identityModule.WasBought);

        _renameBtn.Initialize(CurrencyType.Money, _identityModule.GetCost());
    }

    private void TryUpdateName() {
        // The typed name replaces the {0} placeholder in the localized warning template.
        string message = I2.Loc.ScriptLocalization.Get("EditNameWarning").Replace("{0}", _input.text);

        // When WasBought is true, the cost must be affordable before confirming; when it is false,
        // no funds check is made and the warning is prefixed with the free-edit text.
        if (_identityModule.WasBought) {
            if (currency.HaveMoneyForCost(CurrencyType.Money, _identityModule.GetCost())) {
                messageBox.ShowMessageBox(I2.Loc.ScriptLocalization.Get("WARNING"), message, MainMenuUiMessageBoxType.MessageChoose, BuyName, null, true);
            }
            else {
                // Not enough Money: the player is sent to the currency packs instead of being
                // asked to confirm.
                OnAcceptGoingToBank();
            }
        }
        else {
            messageBox.ShowMessageBox(I2.Loc.ScriptLocalization.Get("WARNING"),
                I2.Loc.ScriptLocalization.Get("FreeEditNameWarning") + " " +
                message,
                MainMenuUiMessageBoxType.MessageChoose, 
                BuyName,
                null, 
                true);
        }
    }

    private void OnAcceptGoingToBank() {
        if (transfer != null) {
            transfer.OpenGCPacks();
            Hide();
        }
        else {
            Debug.LogError("Transfer is null");
        }
    }

    private void BuyName() {
        // Runs only as the accept callback of a confirmation box; on success the offer is rebuilt,
        // so the first-time label and cost are read again from the module, while failure only
        // logs.
        if (DraviBex.SharedLogicClient.SharedLogicCommand.PlayerIdentityModule.ChangeName(_input.text)) {
            UpdateStatus(PlayerName.NameStatus.correct);
            InitializeOffer();
        }
        else {
            Debug.LogError("Cant change name");
        }
    }

    private void UpdateStatus(PlayerName.NameStatus status) {
        switch (status) {
            case PlayerName.NameStatus.correct:
                _statusText.text = I2.Loc.ScriptLocalization.Get("NameWasChanged");
                _statusText.color = _successStatusColor;
                break;
            case PlayerName.NameStatus.duplicate:
                _statusText.text = I2.Loc.ScriptLocalization.Get("DuplicateNameWarning");
                _statusText.color = _errorStatusColor;
                break;
            case PlayerName.NameStatus.empty:
                _statusText.text = I2.Loc.ScriptLocalization.Get("EmptyNameWarning");
                _statusText.color = _errorStatusColor;
                break;
            default:
                break;
        }
    }
}
