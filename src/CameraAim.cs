/// <summary>
/// Lists the four targets a camera can aim at, numbered zero to three.
/// </summary>
public enum CameraAim
{
	Player = 0,
	PathDirection = 1,
	LookPath = 2,
	Other = 3
}
