/// <summary>
/// Which TGCamera component TGCameraManager.AddCamera creates.
/// </summary>
public enum TGCameraType
{
    DEFAULT,
    CINEMATIC
}
