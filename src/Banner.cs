/*
 * Keeps this banner visible only on Russian-language systems; OnBanner opens a store listing.
 */
using UnityEngine;

public class Banner : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (Application.systemLanguage != SystemLanguage.Russian) {
			// Deactivating the object also hides its children.
			gameObject.SetActive(false);
		}
	}
	
	public void OnBanner() {
		Application.OpenURL("market://details?id=com.example.promotedgame");
	}
}
