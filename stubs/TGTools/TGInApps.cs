// Stand-in for the studio SDK's store catalogue (TGInApps.INAPPS) of this game: the paid products the code names.
// The aircraft families are those MenuSpawnController lists, less the default family "cezna172", which is free
// (content that is not in the catalogue is free); "unlocksmissions" unlocks the missions; the "premiumclub..."
// products are the premium club subscriptions.
public static class TGInApps
{
    static TGInAppPurchase Aircraft(string bundle, string title, string price)
    {
        return new TGInAppPurchase(bundle, title, price, new TGInAppCustomData { airplane = true });
    }

    public static readonly TGInAppPurchase[] INAPPS =
    {
        Aircraft("aerobatic", "Aerobatic Planes", "$2.99"),
        Aircraft("airrace", "Air Race Planes", "$2.99"),
        Aircraft("baron", "Beechcraft Baron", "$1.99"),
        Aircraft("leerjet", "Learjet", "$2.99"),
        Aircraft("spaceshuttle", "Space Shuttle", "$3.99"),
        Aircraft("helicopterspecial", "Special Helicopters", "$2.99"),
        Aircraft("helicoptercivil", "Civil Helicopters", "$2.99"),
        Aircraft("antonov", "Antonov", "$3.99"),
        Aircraft("arbus320", "Airbus A320", "$2.99"),
        Aircraft("arbus380", "Airbus A380", "$3.99"),
        Aircraft("b747", "Boeing 747", "$3.99"),
        Aircraft("b757", "Boeing 757", "$2.99"),
        Aircraft("b777", "Boeing 777", "$3.99"),
        Aircraft("embrear170", "Embraer 170", "$2.99"),
        Aircraft("embrear190", "Embraer 190", "$2.99"),
        Aircraft("modernfighters", "Modern Fighters", "$3.99"),
        Aircraft("uavdrones", "UAV Drones", "$2.99"),
        Aircraft("ww1fighters", "WW1 Fighters", "$2.99"),
        Aircraft("ww2fighters", "WW2 Fighters", "$2.99"),
        Aircraft("helicoptermilitary", "Military Helicopters", "$3.99"),
        new TGInAppPurchase("unlocksmissions", "All Missions", "$4.99", null),
        new TGInAppPurchase("premiumclubweekly", "Premium Club (1 week)", "$2.99", null),
        new TGInAppPurchase("premiumclubmonthly", "Premium Club (1 month)", "$7.99", null),
        new TGInAppPurchase("premiumclubyearly", "Premium Club (1 year)", "$39.99", null),
    };
}
