// Stands in for Area730's AdMob plugin (AdmobManager), an ad service.
// Plain stand-in: shows no ads; it counts the interstitial requests.
using UnityEngine;

namespace Area730.Admob
{
    public class AdmobManager : MonoBehaviour
    {
        public static AdmobManager Instance;

        public int interstitialRequests;

        void Awake()
        {
            Instance = this;
        }

        public void RequestInterstitial()
        {
            interstitialRequests++;
        }
    }
}
