/// <summary>
/// Multiply a value in the first unit by the factor to get the second; for example, 10 m/s × 1.94 =
/// 19.4 knots. The fields are static but not read-only.
/// </summary>
public static class TGConversions
{

    public static float MetersPerSecondToKnots = 1.94f;
    public static float MetersToFeet = 3.28f;
    public static float MetersPerSecondToKMH = 3.6f;
    public static float MetersPerSecondToMPH = 2.23694f;
    public static float FeetToMeters = 0.3048f;
    public static float FeetPerMinuteToMPS = 0.00508f;
    public static float KnotsToKMH = 1.852f;
    public static float KnotsToMetersPerMinute = 30.8667f;
    public static float MetersToMiles = 0.000621371f;

    public static float MphToKmh = 1.60934f;
    public static float KmhToMph = 0.621371f;

}
