// Stand-in for Bit Barrel Media's SpriteLights (a renderer of sprite light points): there is no renderer here;
// Init records the global settings it was given.
public static class SpriteLights
{
    public static bool initialized;
    public static float strobeTimeStep;
    public static float globalBrightnessOffset;
    public static float fov;
    public static float screenHeight;

    public static void Init(float strobeTimeStep, float globalBrightnessOffset, float FOV, float screenHeight)
    {
        initialized = true;
        SpriteLights.strobeTimeStep = strobeTimeStep;
        SpriteLights.globalBrightnessOffset = globalBrightnessOffset;
        fov = FOV;
        SpriteLights.screenHeight = screenHeight;
    }
}
