/*
 * Lets the player edit their nickname, prefilled with the current one or "Player#" plus the player
 * id when empty. Submit logs an event and waits for the store to save it, refreshing playerInfo on
 * success and closing either way.
 */
using UnityEngine;
using System.Collections;

public class UIPopupChangeNickname : MonoBehaviour {
	public UILabel UserInputField;
	public UIPlayerIdAndName playerInfo;
	
	void OnEnable () {
		UserInputField.text = PlayerDataStore.instance.Nickname;
		if(UserInputField.text == string.Empty) UserInputField.text = "Player#" + PlayerDataStore.instance.PlayerId;
	}
	
	public void Submit() {
		DebugMessage.AddLog("Change Nickname");
		Facebook.Unity.FB.LogAppEvent( "Change Nickname", 1);
		StartCoroutine(SubmitCo());
	}

	IEnumerator SubmitCo() {
		bool ret = false;
		yield return StartCoroutine(PlayerDataStore.instance.QuerySetNickname(UserInputField.text, value => ret = value));
		if(ret){
			playerInfo.Show();
		}
		this.gameObject.SetActive(false);
	}

	public void Close() {
		this.gameObject.SetActive(false);
	}
}
