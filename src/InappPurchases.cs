using UnityEngine;

public class InappPurchases : MonoBehaviour {

	// The product names are the PlayerPrefs keys that MainMenuManager reads. A paid purchase stores
	// its key ("Remove Adds" 1, "Unlock Levels" all 15) and refreshes the menu's buttons; an unpaid
	// one changes nothing.
	public void Purchase(string _product)
	{
		if (!Store.Purchase(_product))
		{
			return;
		}
		PlayerPrefs.SetInt(_product, _product == "Unlock Levels" ? 15 : 1);
		GetComponent<MainMenuManager>().inappRefresh();
	}
}
