/*
 * Offers the same category 1 double-up products as the menu popup, but from the slot machine
 * scene. After a purchase it refreshes SlotMain instead of MainMenu, and a short Gold balance
 * opens SlotMain's not-enough-gold popup. OnEnable loads the list and fills one label pair per
 * product before setting isReady. Each BuyItemN checks isReady, then validates Gold and starts
 * BuyItemCo for its index.
 */
using UnityEngine;
using System.Collections;

// This class is for buying double up item in the game
public class UIPopupBuyDoubleUpGame : MonoBehaviour {
	public UILabel[] LabelProduceDesc;
	public UILabel[] LabelProducePrice;

	private PlayerDataStore.PRODUCT[] doubleup;
	/// <summary>
	/// Cleared again in OnEnable and at the start of each purchase, and set only after a non-null
	/// product list has been labelled.
	/// </summary>
	private bool isReady = false;

	void OnEnable () {
		isReady = false;
		StartCoroutine(OnEnableCo());
	}

	IEnumerator OnEnableCo () {
		//get double up category
		const int categoryId = 1;

		PlayerDataStore.PRODUCT[] ret = null;
		yield return PlayerDataStore.instance.QueryListProduct(categoryId, value => ret = value);
		if (ret != null) {
			doubleup = ret;
			
			//assign lavel text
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
			GameObject.Find("SlotMachine").GetComponent<SlotMain>().Refresh();
			UnityEngine.Analytics.Analytics.Transaction(doubleup[itemNo].id.ToString(), (decimal)doubleup[itemNo].price, "Gems", null, null);
			Close();
		}
		// Reset after both outcomes, so a failed purchase leaves the buttons usable.
		isReady = true;
	}

//  to purchase item, when press UI event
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
		// Only strictly less fails, so Gold equal to the price is enough to buy.
		if(PlayerDataStore.instance.Gold < cost) {
			GameObject.Find("SlotMachine").GetComponent<SlotMain>().popupNotEnoughGold.SetActive(true);
			this.gameObject.SetActive(false);
			return false;
		}
		return true;
	}
}
