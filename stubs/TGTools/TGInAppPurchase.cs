// Stand-in for the studio SDK's store product (TGInAppPurchase): bundle id, title, price text and the game's
// custom data (airplane: the product is an aircraft family). Products without custom data carry null.
public class TGInAppPurchase
{
    public string bundle;
    public string title;
    public string priceText;
    public TGInAppCustomData customData;

    public TGInAppPurchase(string bundle, string title, string priceText, TGInAppCustomData customData)
    {
        this.bundle = bundle;
        this.title = title;
        this.priceText = priceText;
        this.customData = customData;
    }
}

public class TGInAppCustomData
{
    public bool airplane;
}
