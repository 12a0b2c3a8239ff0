/*
 * Lists category 1 products as double-up offers in the main menu and buys the one a button picks.
 * OnEnable clears isReady and loads the product list, writing one description and one price label
 * per product before setting isReady. Each BuyItemN checks isReady and the Gold balance. BuyItemCo
 * then buys that entry by index, refreshes MainMenu, logs the transaction and closes.
 */
using UnityEngine;
using System.Collections;

// This class is for calculating buy double up item dialog and buy it
// it sends at main menu.
public class UIPopupBuyDoubleUp : MonoBehaviour {
	public UILabel[] LabelProduceDesc;
	public UILabel[] LabelProducePrice;
	private PlayerDataStore.PRODUCT[] doubleup;

	/// <summary>
	/// False while loading or buying. It remains false when the list query returns null, which
	/// leaves every buy button inert.
	/// </summary>
	private bool isReady;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable () {
		isReady = false;
		StartCoroutine(OnEnableCo());
	}

	IEnumerator OnEnableCo () {
		//get category
		const int categoryId = 1;

		PlayerDataStore.PRODUCT[] ret = null;
		yield return PlayerDataStore.instance.QueryListProduct(categoryId, value => ret = value);
		if (ret != null) {
			doubleup = ret;
			
			//assign text
			for (var i=0; i<doubleup.Length; i++)
			{
				LabelProduceDesc[i].text = "Double the winning " + doubleup[i].quantity + " times";
				LabelProducePrice[i].text = doubleup[i].price + " Gems";
			}
			isReady = true;
		}
	}

	private IEnumerator BuyItemCo(int itemNo) {
		isReady = false;
		
		bool ret = false;
		yield return PlayerDataStore.instance.QueryBuyProduct(doubleup[itemNo].id, value => ret = value);
		if (ret) {
			GameObject.Find("MainScript").GetComponent<MainMenu>().Refresh();
			UnityEngine.Analytics.Analytics.Transaction(doubleup[itemNo].id.ToString(), (decimal)doubleup[itemNo].price, "Gems", null, null);
			Close();
		}
		// Restored whether or not the purchase succeeded, allowing another try after a refused
		// buy.
		isReady = true;
	}
	
	public void BuyItem1() {
		if(!isReady) return;
		Debug.Log("Buy DoubleUp #1");

		if(ValidateGold(doubleup[0].price)) {
			StartCoroutine(BuyItemCo(0));
		}
	}
	
	public void BuyItem2() {
		if(!isReady) return;
		Debug.Log("Buy DoubleUp #2");

		if(ValidateGold(doubleup[1].price)) {
			StartCoroutine(BuyItemCo(1));
		}
	}
	
	public void BuyItem3() {
		if(!isReady) return;
		Debug.Log("Buy DoubleUp #3");
		
		if(ValidateGold(doubleup[2].price)) {
			StartCoroutine(BuyItemCo(2));
		}
	}
	
	public void BuyItem4() {
		if(!isReady) return;
		Debug.Log("Buy DoubleUp #4");
		
		if(ValidateGold(doubleup[3].price)) {
			StartCoroutine(BuyItemCo(3));
		}
	}
	
	public void BuyItem5() {
		if(!isReady) return;
		Debug.Log("Buy DoubleUp #5");
		
		if(ValidateGold(doubleup[4].price)) {
			StartCoroutine(BuyItemCo(4));
		}
	}
	
	public void Close() {
		this.gameObject.SetActive(false);
	}

	private bool ValidateGold(int cost) {
		if(PlayerDataStore.instance.Gold < cost) {
			GameObject.Find("MainScript").GetComponent<MainMenu>().popupNotEnoughGold.SetActive(true);
			// Unlike the auto-collect popup, this also hides itself, so only the not-enough-gold
			// popup remains. For example, a price of 50 with 30 Gold takes this path.
			this.gameObject.SetActive(false);
			return false;
		}
		return true;
	}
}
