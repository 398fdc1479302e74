/// <summary>
/// The observer camera's modes: STANDART, ANIMATION and KILLCAMERA.
/// </summary>
public enum ObserverCameraType
{
    STANDART,
    ANIMATION,
    KILLCAMERA
}
