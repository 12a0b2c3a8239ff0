using UnityEngine;
using System.Collections;

// Slot scene controller on the object "SlotMachine".
public class SlotMain : MonoBehaviour
{
	public GameObject popupNotEnoughGold = null;
	public UILabel labelCredit = null;
	public UILabel labelGold = null;
	public UILabel labelDoubleUpCount = null;
	public GameObject expGetFx = null;

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		labelCredit.text = GeneralUtility.FormatNumber(PlayerDataStore.instance.Credit);
		labelGold.text = GeneralUtility.FormatNumber(PlayerDataStore.instance.Gold);
		labelDoubleUpCount.text = GeneralUtility.FormatNumber(PlayerDataStore.instance.DoubleUpCount);
	}

	public void BindAccountByFacebook()
	{
		StartCoroutine(BindAccountByFacebookCo());
	}

	private IEnumerator BindAccountByFacebookCo()
	{
		bool ret = false;
		yield return StartCoroutine(PlayerDataStore.instance.QueryBindAccountByFacebook((value) => { ret = value; }));
		if (ret)
		{
			// The binding may switch to another account, so its data is fetched again.
			yield return StartCoroutine(PlayerDataStore.instance.GetPlayer((value) => { ret = value; }));
			if (ret)
				Refresh();
		}
	}

	public void ShowExpGetFx()
	{
		// Off then on, so the effect replays when it is still showing.
		expGetFx.SetActive(false);
		expGetFx.SetActive(true);
	}
}
