/*
 * Shows a two-page grid of 30 daily-bonus items for the player's 20-level bracket. OnEnable resets
 * to page 0 and calls SetupInfo, which clears GridRoot and rebuilds the items from
 * PlayerDataStore.Dailies. Items before CurrentDay are disabled, and items listed in
 * EnabledDailies are marked. The left and right buttons both toggle between pages 0 and 1.
 * ClickCollectAll asks the store to collect, and on success refreshes MainMenu, opens one of two
 * auto-collect panels and closes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupDailyBonus : MonoBehaviour
{
	public GameObject GridRoot;
	public GameObject PrefabItem;

	public GameObject BuyDailyAutoCollect;
	public GameObject ShowDailyAutoCollect;

	public UILabel LabelTitle;

	private int currentPage = 0;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnEnable(){
		currentPage = 0;
		SetupInfo ();
	}

	public void SetupInfo ()
	{
		// Integer division rounds down to the start of the bracket. Level 25 on page 0 gives (24 +
		// 0) / 20 * 20 = 20, so start is 21 and end is 40. Page 1 gives 44 / 20 * 20 = 40, so the
		// range is LV41–LV60.
		int start = 1 + ((PlayerDataStore.instance.Level-1) + currentPage * 20) / 20 * 20;
		int end = start+19;

		string title = "[FFEE2D]LV" + start.ToString() + "[-]" + " - " + "[FFEE2D]LV" + end.ToString() + "[-] Daily Reward";

		LabelTitle.text = title;

		NGUITools.DestroyChildren (GridRoot.transform);
		for (int i = 0; i < 30; i++) 
		{
			// Each bracket takes 30 entries. Level 25 reads indices 30–59 on page 0 and 60–89 on
			// page 1, so Dailies must be at least that long or indexing throws.
			PlayerDataStore.DAILYBONUS item =  PlayerDataStore.instance.Dailies[i + ((PlayerDataStore.instance.Level-1)/20+currentPage)*30];

			GameObject go = NGUITools.AddChild (GridRoot, PrefabItem);

			bool isGold = item.gold > 0;

			long val =  isGold ? item.gold : item.credit;

			go.GetComponent<UIPopupDailyBonusItem> ().SetData (item.day, isGold, val);

			// Example: with CurrentDay 5, items 0–4 on page 0 are disabled. On page 1 the
			// comparison starts from 30.
			if(i + currentPage * 30 < PlayerDataStore.instance.CurrentDay) {
				go.GetComponent<UIButton>().isEnabled = false;
			}
			// Array.Find returns null when no enabled entry has the same id, so only matched items
			// get SetEnable.
			PlayerDataStore.DAILYBONUS enabledItem = System.Array.Find(PlayerDataStore.instance.EnabledDailies, s => s.id == item.id);
			if(enabledItem != null){
				go.GetComponent<UIPopupDailyBonusItem>().SetEnable();
			}
		}
		// Reposition runs after all children are added, so the grid lays out the new items.
		GridRoot.GetComponent<UIGrid>().Reposition ();
	}

	public void ClickRightButton	(){
		// Only two pages exist, so this and ClickLeftButton both flip between 0 and 1.
		currentPage = (currentPage == 0) ? 1 : 0;
		SetupInfo ();
	}

	public void ClickLeftButton	(){
		currentPage = (currentPage == 1) ? 0 : 1;
		SetupInfo ();
	}

	public void ClickCollectAll () {
		StartCoroutine(ClickCollectAllCo());
	}

	IEnumerator ClickCollectAllCo () {
		bool ret = false;
		yield return PlayerDataStore.instance.QureyCollectDaily(value =>{
			ret = value;
		});
		// ret stays false when collection fails, leaving the popup open and unchanged.
		if(ret) {
			GameObject.Find("MainScript").GetComponent<MainMenu>().Refresh();
			Debug.Log("PlayerDataStore.instance.DailyCollectCount "+PlayerDataStore.instance.DailyCollectCount.ToString());
			// A positive DailyCollectCount shows the auto-collect panel; otherwise the panel
			// offering to buy it opens.
			if(PlayerDataStore.instance.DailyCollectCount > 0) {
				ShowDailyAutoCollect.SetActive(true);
				Debug.Log("Show AutoCollect Daily");
			}else{
				BuyDailyAutoCollect.SetActive(true);
			}
			gameObject.SetActive(false);
		}
	}
}
