/*
 * Shows the first category 3 product as a daily auto-collect offer and buys it when clicked.
 * OnEnable loads the product list and fills the days label, the price label and the cleared extra
 * label. ClickBuyDailyAutoCollectCo asks the store to buy that product, then refreshes the main
 * menu, logs the transaction and closes.
 */
using UnityEngine;
using System.Collections;

// this class is for checking and buying daily collect items
public class UIPopupBuyDailyAutoCollect : MonoBehaviour {

	public UILabel LabelDays;
	public UILabel LabelPrice;
	public UILabel LabelAtLeastGet;

	private PlayerDataStore.PRODUCT dailyAutoCollect;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		StartCoroutine(SetupInfoCo());
	}

	void OnDisable() {
		// Set on every disable, whether by Close after a purchase or otherwise, so the main menu
		// sees the daily collect step as finished.
		MainMenu.IsDailyCollectFinish = true;
	}

	IEnumerator SetupInfoCo() {
		const int categoryId = 3;
		
		PlayerDataStore.PRODUCT[] ret = null;
		yield return PlayerDataStore.instance.QueryListProduct(categoryId, value => ret = value);
		if (ret != null) {
			dailyAutoCollect = ret[0];
			var desc = "You can use gems to\nauto collect [FFEE2D]" + dailyAutoCollect.quantity + " Days[-]  Daily Reward";
			
			LabelDays.text = desc;
			LabelPrice.text = dailyAutoCollect.price + " Gems";
			LabelAtLeastGet.text = string.Empty;
		}
	}
	
	public void Close() {
		this.gameObject.SetActive(false);
	}
	
	public void ClickBuyDailyAutoCollect () {
		StartCoroutine(ClickBuyDailyAutoCollectCo());
	}
	
	IEnumerator ClickBuyDailyAutoCollectCo () {
		bool ret = false;
		yield return PlayerDataStore.instance.QueryBuyProduct(dailyAutoCollect.id, value => ret = value);
		if (ret) {
			GameObject.Find("MainScript").GetComponent<MainMenu>().Refresh();
			UnityEngine.Analytics.Analytics.Transaction(dailyAutoCollect.id.ToString(), (decimal)dailyAutoCollect.price, "Gems", null, null);
			Close();
		}
	}
}
