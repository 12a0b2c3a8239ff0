/*
 * xUnit facts that drive game scripts in this process and check what they leave visible: the
 * level-up table, a bounded log queue, gift rows, the error popup, the announcement web view and
 * the MermaidSea bubble buttons. The static constructor starts the local server, points
 * PlayerDataStore at it and builds the SlotGame scene once. Every fact that reads Lobby shares
 * that one scene and its popup state. Tap finds a child by path and calls its UIButton click
 * handler directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, in this process: the engine stand-in runs the scripts here.
public class Rules
{
	[Fact]
	public void LevelTableFromTheAppAssets()
	{
		// Sets the asset root to the test output folder, without a trailing slash, so
		// LoadLevelUpTable reads from there.
		Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
		var store = GameDataStore.instance;
		store.LoadLevelUpTable();
		Assert.Equal(60, store.LevelUpTable.Length);
		var second = store.LevelUpTable[1];
		Assert.Equal(1, store.GetLevelFromExp(0));
		// Level 2 starts exactly at the second entry's expLevel: one point below it is still level
		// 1, and long.MaxValue caps at level 60.
		Assert.Equal(1, store.GetLevelFromExp(second.expLevel - 1));
		Assert.Equal(2, store.GetLevelFromExp(second.expLevel));
		Assert.Equal(60, store.GetLevelFromExp(long.MaxValue));
		Assert.Equal(second.expLevel, store.GetExpToNextLevel(1));
		// Level 0 has no entry, so this call indexes out of range instead of returning a default.
		Assert.Throws<IndexOutOfRangeException>(() => store.GetExpToNextLevel(0));
	}

	[Fact]
	public void LogKeepsTheLastTen()
	{
		var log = new LimitedQueue<string>(10);
		for (int i = 1; i <= 12; i++) log.Enqueue("line " + i);
		Assert.Equal(10, log.Count);
		Assert.Equal("line 3", log.Peek());
	}

	static readonly Transform Lobby;

	static Rules()
	{
		PlayerDataStore.ServerURL = Program.StartServer();
		Lobby = Scenes.Build("SlotGame").transform;
	}

	static void Tap(Transform t, string path) => t.Find(path).GetComponent<UIButton>().OnClick();

	[Fact]
	public void GiftRowsStripTheFriendIdAndShowUtcPlus8()
	{
		FBManager.InitFB();
		FBManager.PlayerList.Add(new FBInfo("100002") { Name = "Ben Carter" });
		var row = Lobby.Find("Popup/Popup_Menu_Gift/Prefabs/PrefabItem");
		UILabel Label(string name) => row.Find(name).GetComponent<UILabel>();
		var item = row.GetComponent<UIPopupGiftItem>();
		// An expireTime of 0 is the Unix epoch, so the expected text is that moment shifted to
		// 08:00, which is UTC+8. With groupId 2 the bracketed id resolves to the friend's name and
		// the gold icon shows.
		item.SetData(new PlayerDataStore.PLAYEREVENT { groupId = 2, content = "[100002]", title = "From a friend", expireTime = 0, gold = 5 });
		Assert.Equal("Ben Carter", Label("labelRewardTitle").text);
		Assert.Equal(new DateTime(1970, 1, 1, 8, 0, 0).ToString(), Label("labelExpireTime").text);
		Assert.Equal("5", Label("labelReward").text);
		Assert.True(row.Find("iconGold").gameObject.activeSelf);
		// With groupId 1 the bracketed content is shown unchanged, and credit replaces gold, which
		// hides the gold icon.
		item.SetData(new PlayerDataStore.PLAYEREVENT { groupId = 1, content = "[100002]", credit = 300 });
		Assert.Equal("[100002]", Label("labelRewardTitle").text);
		Assert.Equal("300", Label("labelReward").text);
		Assert.False(row.Find("iconGold").gameObject.activeSelf);
	}

	[Fact]
	public void ErrorPopupConfirmRunsItsAction()
	{
		bool confirmed = false;
		GameResponseError.instance.ShowMessage("Data Error", "Level index wrong", () => confirmed = true);
		var popup = Lobby.Find("Popup/Popup_Show_Error");
		Assert.True(popup.gameObject.activeInHierarchy);
		Assert.Equal("Level index wrong", popup.Find("detail").GetComponent<UILabel>().text);
		Tap(popup, "Confirm");
		Assert.True(confirmed);
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void AnnouncementWebViewGoesWhenThePopupIsDisabled()
	{
		var popup = Lobby.Find("Popup/Announcement").gameObject;
		popup.SetActive(true);
		var view = popup.GetComponent<UIPopupAnnouncement>().webViewObject;
		// Disabling the parent rather than the popup must still destroy the web view. Unity's bool
		// test on a destroyed object is false.
		popup.transform.parent.gameObject.SetActive(false);
		Assert.False(view);
		// Restores both objects so later facts see the shared scene as it was.
		popup.transform.parent.gameObject.SetActive(true);
		popup.SetActive(false);
	}

	[Fact]
	public void MermaidSeaBubblesHideAndShow()
	{
		var scene = Scenes.Build("MermaidSea").transform;
		// Runs one 0.02 s frame so the scene scripts have run before maxEnergy is read.
		Host.Frame(0.02f);
		var blur = scene.Find("Bubbles/Blur").GetComponent<EllipsoidParticleEmitter>();
		float energy = blur.maxEnergy;
		Tap(scene, "Bubbles/BubblesHide");
		Assert.Equal(0f, blur.maxEnergy);
		Tap(scene, "Bubbles/BubblesShow");
		Assert.Equal(energy, blur.maxEnergy);
		Assert.Equal(54, scene.Find("Bubbles/Flare").GetComponent<ParticleRenderer>().sortingOrder);
	}
}
