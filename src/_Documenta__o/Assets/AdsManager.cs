using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {
	/* Espera o anúncio ficar pronto e o mostra */
	static public IEnumerator ShowAdsWhenReady () {
		// Polls once a frame. If no ad ever becomes ready, this never ends.
		while (!Advertisement.IsReady()) {
			yield return null;
		}
		Advertisement.Show();
	}
}
