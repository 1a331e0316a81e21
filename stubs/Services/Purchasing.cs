// Stand-in for the app store's billing (a billing service, not rebuilt). A purchase button's product is
// never paid for here: every purchase answers unpaid, through onPurchaseFailed.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public sealed class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<string> onPurchaseFailed = new UnityEvent<string>();

        public void Purchase()
        {
            Debug.Log("store: purchase of '" + productId + "' not paid");
            onPurchaseFailed.Invoke(productId);
        }
    }
}
