using UnityEngine;

public class UIPopupCollectDailyReward : MonoBehaviour {
	public UILabel LabelDays;
	public UILabel LabelBonus;

	void OnEnable() {
		var days = PlayerDataStore.instance.CollectedDailyBonus.dailies.Length;
		// The day count is the number of collected entries, with "s" added only above 1, so 3
		// gives "3 Days".
		LabelDays.text = "collect [FFEE2D]" + days + " Day" + (days > 1 ? "s" : "") + "[-] daily reward";
		LabelBonus.text = "[FFEE2D]" + PlayerDataStore.instance.CollectedDailyBonus.credit + "[-] Credits\n[FFEE2D]" + PlayerDataStore.instance.CollectedDailyBonus.gold + "[-] Gems";
	}

	void OnDisable() {
		// This sets the same flag as the daily auto-collect purchase popup when it closes.
		MainMenu.IsDailyCollectFinish = true;
	}

	public void Close() {
		this.gameObject.SetActive(false);
	}
}
