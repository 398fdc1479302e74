using UnityEngine;

/// <summary>
/// Takes the player to the bank, at the packs of the currency he lacks.
/// </summary>
public class MainMenuUiTransfer : MonoBehaviour
{
    public GameObject _bankWindow;

    /// <summary>
    /// The currency whose packs the bank shows.
    /// </summary>
    public CurrencyType BankCurrency { get; private set; }

    /// <summary>
    /// Opens the bank at the game-currency packs.
    /// </summary>
    public void OpenGCPacks()
    {
        OnAcceptGoingToBank(CurrencyType.Money);
    }

    public void OnAcceptGoingToBank(CurrencyType currency)
    {
        BankCurrency = currency;
        _bankWindow.SetActive(true);
    }
}
