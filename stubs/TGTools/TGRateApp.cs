// Stand-in for the studio SDK's rating and feedback (TGRateApp): no mail client or store review opens here; it
// records the requests.
public static class TGRateApp
{
    public static int emailRequests;
    public static int rateRequests;

    public static void SendEmail()
    {
        emailRequests++;
    }

    public static void StartRateApp()
    {
        rateRequests++;
    }
}
