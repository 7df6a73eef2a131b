// Stand-in for the studio SDK's currency names (TGInAppsCurrencyName). fuelCurrency, FUEL and SESSIONS name the
// same fuel; TGBilling keeps them as one stored currency.
public enum TGInAppsCurrencyName
{
    fuelCurrency,
    FUEL,
    SESSIONS,
    FLIGHTS,
    gold,
    REWARDED,
    REWARDED_SESSION,
    AIRPORT_HOURS
}
