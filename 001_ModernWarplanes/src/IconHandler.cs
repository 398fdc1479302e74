/// <summary>
/// Called when an icon has loaded.
/// </summary>
public delegate void IconHandler(IconToLoad icon);
