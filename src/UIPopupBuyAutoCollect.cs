/*
 * Lists category 2 products as auto-collect bonus offers and buys the one a button picks. OnEnable
 * clears isReady and starts a coroutine that queries the product list, fills one description and
 * one price label per product, and then sets isReady. Each BuyItemN checks isReady and the Gold
 * balance before BuyItemCo asks the store to buy that entry by index. On success it refreshes the
 * main menu and closes.
 */
using UnityEngine;
using System.Collections;

// this class is for checking to buy autocollect items
public class UIPopupBuyAutoCollect : MonoBehaviour {

	public UILabel[] LabelProduceDesc;
	public UILabel[] LabelProducePrice;
	private PlayerDataStore.PRODUCT[] bonusAutoCollect;
	
	/// <summary>
	/// Gates every BuyItemN. It is false while the product list loads or a purchase is pending, and
	/// it stays false if the list query returns null, so the buttons do nothing.
	/// </summary>
	private bool isReady;

	void OnEnable() {
		isReady = false;
		StartCoroutine(OnEnableCo());
	}

	IEnumerator OnEnableCo () {
		const int categoryId = 2;

		PlayerDataStore.PRODUCT[] ret = null;
		yield return PlayerDataStore.instance.QueryListProduct(categoryId, value => ret = value);
		if (ret != null) {
			bonusAutoCollect = ret;

	        //assign text
			for (var i=0; i<bonusAutoCollect.Length; i++)
			{
				LabelProduceDesc[i].text = "Auto collect bonus " + bonusAutoCollect[i].quantity + " times";
				LabelProducePrice[i].text = bonusAutoCollect[i].price + " Gems";
			}
			isReady = true;
		}
	}

	private IEnumerator BuyItemCo(int itemNo) {
		isReady = false;
		
		bool ret = false;

		yield return PlayerDataStore.instance.QueryBuyProduct(bonusAutoCollect[itemNo].id, value => ret = value);
		if (ret) {
			UnityEngine.Analytics.Analytics.Transaction(bonusAutoCollect[itemNo].id.ToString(), (decimal)bonusAutoCollect[itemNo].price, "Gems", null, null);
			GameObject.Find("MainScript").GetComponent<MainMenu>().Refresh();
			Close();
		}
		// Reset on failure too, so the player can retry. On success the popup is already inactive.
		isReady = true;
	}

	public void BuyItem1() {
		if(!isReady) return;
		Debug.Log("Buy AutoCollect 1");

		if(ValidateGold(bonusAutoCollect[0].price)) {
			StartCoroutine(BuyItemCo(0));
		}
	}
	
	public void BuyItem2() {
		if(!isReady) return;

		if(ValidateGold(bonusAutoCollect[1].price)) {
			StartCoroutine(BuyItemCo(1));
		}
	}
	
	public void BuyItem3() {
		if(!isReady) return;

		if(ValidateGold(bonusAutoCollect[2].price)) {
			StartCoroutine(BuyItemCo(2));
		}
	}
	
	public void BuyItem4() {
		if(!isReady) return;

		if(ValidateGold(bonusAutoCollect[3].price)) {
			StartCoroutine(BuyItemCo(3));
		}
	}
	
	public void BuyItem5() {
		if(!isReady) return;

		if(ValidateGold(bonusAutoCollect[4].price)) {
			StartCoroutine(BuyItemCo(4));
		}
	}
	
	public void Close() {
		this.gameObject.SetActive(false);
	}

	private bool ValidateGold(int cost) {
		if(PlayerDataStore.instance.Gold < cost) {
			GameObject.Find("MainScript").GetComponent<MainMenu>().popupNotEnoughGold.SetActive(true);
			return false;
		}
		return true;
	}
}
