namespace DraviBex.UI
{
    /// <summary>
    /// The layers screens are shown in.
    /// </summary>
    public enum GuiScreenType
    {
        AgreementPopup,
        Overlay,
        IngameEventItemDetails
    }
}
