/*
 * Opens the terms and privacy pages from buttons; accepting sets Agreed, stores 1 under agreed_key
 * in player prefs and closes this object through the injected Gui.
 */
using System;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class AgreementPopup : MonoBehaviour
{
    [Dependency]
    private Gui _gui;

    public const string ToUUrl = "http://studio.example/terms-of-use/";
    public const string PPUrl = "http://studio.example/privacy-policy/";

    public const string agreed_key = "agreed_key";

    [System.NonSerialized]
    public bool Agreed;

    private void Awake()
    {
        // Injection runs in Awake, so _gui is filled before AcceptClick can use it.
        ContainerHolder.Container.BuildUp(this);
    }

    public void ToUClick()
    {
        Application.OpenURL(ToUUrl);
    }

    public void PPClick()
    {
        Application.OpenURL(PPUrl);
    }

    public void AcceptClick()
    {
        Agreed = true;
        PlayerPrefsExtended.SetInt(agreed_key, 1);
        _gui.Close(gameObject);
    }
}
