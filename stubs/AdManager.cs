// Stand-in for the AppAdvisory ad manager, an ad service, which is not rebuilt: it keeps what it was
// asked, and serves no ad.
using UnityEngine;

namespace AppAdvisory.Ads
{
	public class AdManagerScript : MonoBehaviour
	{
		public static AdManagerScript instance;

		public bool adsStopped;
		public int interstitialsAsked;

		void Awake()
		{
			instance = this;
		}

		public void StopAds()
		{
			adsStopped = true;
		}

		public void ShowAdmobInterstitialAd()
		{
			interstitialsAsked ++;
		}
	}
}
