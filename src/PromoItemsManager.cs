/*
 * Looks up the hours a promo bundle requires from a list set in the inspector.
 */
using UnityEngine;
public class PromoItemsManager : MonoBehaviour {
    public PromoItem[] promoItems;


    public int RequiredHours(string bundle) {
        foreach (var item in promoItems) {
            if (item.bundle == bundle) {
                // The first matching entry wins; an unknown bundle requires 0 hours.
                return item.requiredHours;
            }
        }
        return 0;
    }


    [System.Serializable]
    public class PromoItem {
        public string bundle;
        public int requiredHours;

    }
}
