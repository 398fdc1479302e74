/// <summary>
/// How a payments dialog ended; OfflineAPI always reports Failed.
/// </summary>
public enum PaymentsDialogStatus
{
    Success,
    Canceled,
    Failed
}
