/*
 * Runs the lobby startup: each step in Start waits for the one before it. The order is version
 * check, account login, audio settings, player data, then resuming free spins or a PK room, the
 * daily bonus and the timed bonus. The static versionCheck and isLogin flags record how far
 * startup got, and EnterGame refuses to load a machine until both are set. The timed bonus either
 * shows a collect button or ticks a once-per-second countdown that calls ProcessBonus again when
 * it expires. Scene loads go through MyLoadSceneAsync, which keeps the loading animation up for at
 * least LOADDING_TIME seconds.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Seconds MyLoadSceneAsync waits before it lets a loaded scene activate.
	/// </summary>
	public static float LOADDING_TIME = 2;

	// Scene name
	public static readonly string[] SceneNames = { "Game2", "MermaidSea", "OctopusEmpress" };
    /// <summary>
    /// One entry per scene in SceneNames, in the same order.
    /// </summary>
    public static readonly int[] GameOpenLevel = {0, 15, 25};

	// Part
	public GameObject btnPK = null;
	public GameObject btnLobby = null;
	public GameObject btnPKPlay = null;
	public GameObject btnPlay = null;
	public GameObject btnBuyDoubleUp = null;
	public GameObject btnDoubleUp = null;
	public GameObject btnNextBonus = null;
	public GameObject btnGetNextBonus = null;
	public GameObject btnAutoCollect = null;
	public GameObject btnGetAutoCollect = null;

	public GameObject popupBuyDoubleUp = null;
	public GameObject popupBuyAutoCollect = null;
	public GameObject popupPKRoomList = null;
	public GameObject popupNotEnoughGold = null;
	public GameObject popupMenu = null;
	public GameObject popupGiftList = null;
	public GameObject popupDailyBonus = null;
    public GameObject popupPerchase = null;

	public UILabel labelLevel = null;
	public UILabel labelCredit = null;
	public UILabel labelGold = null;
	public UILabel labelBonusCredit = null;
	public UILabel labelBonusCDTime = null;
	public UILabel labelAutoBonusCredit = null;
	public UILabel labelAutoBonusCDTime = null;
	public UILabel labelDoubleUpCount = null;
	public UILabel  labelPlayerName	   = null;
	public GameObject PKList = null;
	public GameObject PrefabPKListItem = null;
	public GameObject iconGiftBadge = null;
	public GameObject Bgm = null;
	public GameObject PkBgm = null;
	public GameObject PlayerIdAndName = null;
	public GameObject Announcement = null;
	public GameObject LobbyBG = null;
	public GameObject TournamentLobbyBG = null;
	public GameObject TournamentTitleSprite = null;
	public GameObject LoadingAni = null;
	public GameObject Hint = null;

	/// <summary>
	/// Static, so every MainMenu instance shares them; Start resets both at the beginning of each
	/// run.
	/// </summary>
	private static bool versionCheck = false;
	private static bool isLogin = false;
	private bool isPKMode = false;
	/// <summary>
	/// ProcessDailyBonus sets this when no daily popup is shown; InitHint polls it before showing
	/// the hint.
	/// </summary>
	public static bool IsDailyCollectFinish = false;
    public bool IsResumeFreeSpinMode = false;

	public static bool VersionCheck
	{
		get { return versionCheck; }
	}

	public static bool IsLogin
	{
		get { return isLogin; }
	}

	/// <summary>
	/// Turns off Unity logging, clears the daily flag and reports app activation to Facebook,
	/// initializing the SDK first when it is not ready.
	/// </summary>
	private void Awake()
	{
		UnityEngine.Debug.logger.logEnabled = false;
		IsDailyCollectFinish = false;
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
			FBManager.InitFB(() =>
				{
					FB.ActivateApp();
				});
        }
	}

	void OnApplicationPause(bool pauseStatus) {
        // Only a resume (pauseStatus false) reports activation again; going into the background
        // does nothing.
        if (!pauseStatus) {
	        if (FB.IsInitialized) {
	            FB.ActivateApp();
	        } else {
	            //Handle FB.Init
	            FBManager.InitFB(() => {
	                FB.ActivateApp();
	            });
	        }
	    }
	}

	/// <summary>
	/// Also re-run by BindAccountByFacebookCo, so everything here must tolerate running twice and
	/// starts by clearing the static flags.
	/// </summary>
	public IEnumerator Start()
	{
		versionCheck = false;
		isLogin = false;
		isPKMode = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.runInBackground = true;
        AudioManager.Instance.InitAudio();
       
		// Check game version
		yield return StartCoroutine(ProcessVersionCheck());
		// A failed version check stops here, which leaves isLogin false, so EnterGame stays
		// blocked.
		if (!versionCheck)
			yield break;

		// Login account
		yield return StartCoroutine(ProcessLogin());

		if(PlayerDataStore.instance.isPlayBGM) {
			AudioManager.Instance.TurnOnMusic();
		} else {
			AudioManager.Instance.TurnOffMusic();
		}

		if(PlayerDataStore.instance.isPlaySound) {
			AudioManager.Instance.TurnOnSound();
		} else {
			AudioManager.Instance.TurnOffSound();
		}

		// isPKMode was just reset, so this always starts the lobby music rather than the PK music.
		Bgm.SetActive(!isPKMode);
		PkBgm.SetActive(isPKMode);
		// Get player data
		yield return StartCoroutine(ProcessGetPlayer());
		// Whether login succeeded is only decided by fetching player data; without it the rest of
		// the lobby setup is skipped.
		if (!isLogin)
			yield break;

        FB.LogAppEvent("fb_mobile_activate_app", null, new Dictionary<string, object>
            {
                { "time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }
            });
        Debug.Log(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		// Process Daily Bonus
		ProcessResumeFreeSpin();
		yield return StartCoroutine(ProcessResumePKGame());

		yield return StartCoroutine(ProcessDailyBonus());

		// Process Bonus Time
		yield return StartCoroutine(ProcessBonus());
        // Started without waiting, because it blocks until the daily bonus step is finished.
        StartCoroutine(InitHint());

		// Start Scroll
		ScrollingTextManager.Instance.StartScroll();

        PlayerIdAndName.GetComponent<UIPlayerIdAndName>().Show();

        // Friend syncing only runs for a Facebook login, since it reads the Facebook friend list.
        if (FBManager.IsFBLogedIn)
        {
            DebugMessage.AddLog("找出新fb好友 傳給server以送出締結好友禮包");
            StartCoroutine(CheckNewFBFriends());
        }
    }

    /// <summary>
    /// Finds Facebook friends not yet stored in the account, appends them, saves the account and
    /// sends a gift query for only the new IDs. For example, stored {A,B} and PlayerList {me,A,B,C}
    /// gives new {C}, and stored becomes {A,B,C}. A null or empty stored array counts as no
    /// friends. When nothing is new, nothing is saved or sent.
    /// </summary>
    public IEnumerator CheckNewFBFriends()
    {
        List<string> list;
        // Polls each frame until PlayerList holds every friend plus the player's own entry; while
        // the counts differ it keeps waiting.
        while (FBManager.FriendCount != FBManager.PlayerList.Count - 1)
        {
            yield return null;
        }

        if (PlayerDataStore.instance.friends == null || PlayerDataStore.instance.friends.Length == 0)
        {
            list = new List<string>();
        }
        else
        {
            list = new List<string>(PlayerDataStore.instance.friends);
        }

        List<string> tempAddFriendIdArray = new List<string>();

        foreach (FBInfo player in FBManager.PlayerList)
        {
            // The player's own entry is in PlayerList and must not be treated as a friend.
            if (player.ID == FBManager.MyFacebookId) continue;
            if (!list.Exists(p => p == player.ID))
            {
                tempAddFriendIdArray.Add(player.ID);
                Debug.Log("!!! NEW player.ID:" + player.ID + " !!!");
            }
        }

        if (tempAddFriendIdArray.Count == 0)
            yield break;

        foreach (string s in tempAddFriendIdArray)
        {
            list.Add(s);
            Debug.Log(s);
        }

        PlayerDataStore.instance.friends = list.ToArray();
        PlayerDataStore.instance.WriteAccountData();

        yield return StartCoroutine(PlayerDataStore.instance.QueryGiveFacebookFriendGift(tempAddFriendIdArray));
    }

	/// <summary>
	/// Sends the app version along with two fixed values and stores the result in the static
	/// versionCheck flag.
	/// </summary>
	private IEnumerator ProcessVersionCheck()
	{
		Debug.Log("Process version check");

		bool ret = false;
		object[] parms = { "Simplified", string.Empty, Application.version };
		yield return StartCoroutine(PlayerDataStore.instance.CheckVersion(parms, (value) => { ret = value; }));

		if (ret)
		{
			versionCheck = true;
			Debug.Log("<color=lime>Version check pass!</color>");
		}
		else
		{
			versionCheck = false;
			Debug.Log("<color=red>Version check fail!</color>");
		}
	}

	/// <summary>
	/// The result is only logged here; Start relies on ProcessGetPlayer to decide whether the
	/// player is logged in.
	/// </summary>
	private IEnumerator ProcessLogin()
	{
		bool ret = false;
        yield return StartCoroutine(PlayerDataStore.instance.LoginAccount((value) => { ret = value; }, 0));
		if (ret)
		{
			Debug.Log("<color=yellow>Login with ID : " + PlayerDataStore.instance.playerID + "</color>");
		}
	}

	/// <summary>
	/// On success marks the player as logged in and fills the lobby labels from the fetched data.
	/// </summary>
	private IEnumerator ProcessGetPlayer()
	{
		bool ret = false;
		yield return StartCoroutine(PlayerDataStore.instance.GetPlayer((value) => { ret = value; }));
		if (ret)
		{
			isLogin = true;
			Refresh();
			Debug.Log("<color=yellow>Success get player data.</color>");
		}
	}

	/// <summary>
	/// When the server reports an unfinished room, PK mode is flagged and that room's scene is
	/// loaded with mId - 1 as its index; for example, mId 2 loads "MermaidSea". Otherwise
	/// ResumePKRoom is replaced with an empty room.
	/// </summary>
	private IEnumerator ProcessResumePKGame()
	{
		bool ret = false;
		yield return PlayerDataStore.instance.QueryGetUnfinishedRoom((value) => { ret = value; });
		if (ret)
		{
			PlayerDataStore.instance.IsPKMode = true;
			StartCoroutine(MyLoadSceneAsync(PlayerDataStore.instance.ResumePKRoom.mId - 1));
		}
		else
		{
			PlayerDataStore.instance.ResumePKRoom = new PlayerDataStore.PLAYERROOM();
		}
	}

    private void ProcessResumeFreeSpin()
    {
		// A positive Spin count means free spins remain, so the stored machine is reopened through
		// the normal EnterGame checks.
		if(PlayerDataStore.instance.Spin>0) {
            IsResumeFreeSpinMode = true;
			GameIconManager.Instance.GameIndex = PlayerDataStore.instance.Machine;
			Debug.Log("GameIconManager.Instance.GameIndex " + GameIconManager.Instance.GameIndex);
			EnterGame();
		}
    }
		
	/// <summary>
	/// Shows the announcement only when the daily collect time has passed.
	/// </summary>
	private void ProcessAnnouncement()
	{
		if (CDTimer.instance.GetCurrentTime() > PlayerDataStore.instance.NextDailyCollect)
		{
			Announcement.SetActive(true);
		}
	}

	/// <summary>
	/// Runs only once the next daily collect time has passed. It lists the daily rewards, then
	/// calculates them, and opens the popup only if both queries succeed. When the collect is not
	/// yet due, the daily step counts as done at once.
	/// </summary>
	private IEnumerator ProcessDailyBonus()
	{
		if (CDTimer.instance.GetCurrentTime() > PlayerDataStore.instance.NextDailyCollect)
		{
			bool ret1 = false;
			yield return PlayerDataStore.instance.QureyListDaily((value) => { ret1 = value; });
			if (ret1)
			{
				bool ret2 = false;
				yield return PlayerDataStore.instance.QureyCalculateDaily(((value) => { ret2 = value; }));
				if (ret2)
					popupDailyBonus.SetActive(true);
			}
			// A failed query shows no popup, so the daily step ends here.
			if (!popupDailyBonus.activeSelf)
				IsDailyCollectFinish = true;
		}
		else
		{
			IsDailyCollectFinish = true;
		}
	}

	/// <summary>
	/// Chooses between two button and label sets: the auto-collect set when BonusCollectCount is
	/// positive, otherwise the regular one. If the bonus is due, it queries the amount and shows
	/// the collect button with it; if not, it starts the countdown. All four buttons are hidden
	/// first so that only one of them ends up visible. Refresh calls this every time, so it may run
	/// often.
	/// </summary>
	private IEnumerator ProcessBonus()
	{
		// Default Prohect set false
		btnAutoCollect.SetActive(false);
		btnGetAutoCollect.SetActive(false);

		btnGetNextBonus.SetActive(false);
		btnNextBonus.SetActive(false);

		// Is Paying Auto Collecting
		if (PlayerDataStore.instance.BonusCollectCount > 0)
		{
			if (CDTimer.instance.GetCurrentTime() > PlayerDataStore.instance.NextBounsCollect)
			{
				int bonus = 0;
				yield return StartCoroutine(PlayerDataStore.instance.QueryCalculateBonus((value) => { bonus = value; }));

				// Show picking bonus button
				btnAutoCollect.SetActive(false);
				btnGetAutoCollect.SetActive(true);
				labelAutoBonusCredit.text = bonus.ToString();
			}
			else
			{
				// Show next times
				btnAutoCollect.SetActive(true);
				btnGetAutoCollect.SetActive(false);

				// CancelInvoke stops every invoke on this component, so repeated calls never leave
				// more than one countdown ticking.
				CancelInvoke();
				InvokeRepeating("CountdownBonusTime", 0.0f, 1.0f);
			}
		}
		else
		{
			if (CDTimer.instance.GetCurrentTime() > PlayerDataStore.instance.NextBounsCollect)
			{
				int bonus = 0;
				yield return StartCoroutine(PlayerDataStore.instance.QueryCalculateBonus((value) => { bonus = value; }));

				// Show picking bonus button
				btnGetNextBonus.SetActive(true);
				btnNextBonus.SetActive(false);
				labelBonusCredit.text = bonus.ToString();
			}
			else
			{
				// Show next times
				btnNextBonus.SetActive(true);
				btnGetNextBonus.SetActive(false);
				labelBonusCredit.text = string.Empty;

				CancelInvoke();
				InvokeRepeating("CountdownBonusTime", 0.0f, 1.0f);
			}
		}
	}

	/// <summary>
	/// Shows the remaining time as minutes and seconds, with minutes taken modulo 60. For example,
	/// 3725 s shows "02:05", because the hour is dropped. Once the time is reached it stops ticking
	/// and runs ProcessBonus again, which shows the collect button.
	/// </summary>
	private void CountdownBonusTime()
	{
		if (CDTimer.instance.GetCurrentTime() < PlayerDataStore.instance.NextBounsCollect)
		{
			long time = PlayerDataStore.instance.NextBounsCollect - CDTimer.instance.GetCurrentTime();
			if (PlayerDataStore.instance.BonusCollectCount > 0)
			{
				labelAutoBonusCDTime.text = string.Format("{0:00}:{1:00}",
					(time / 60) % 60,
					time % 60);

				labelBonusCDTime.text = string.Empty;
			}
			else
			{
				labelAutoBonusCDTime.text = string.Empty;
				labelBonusCDTime.text = String.Format("{0:00}:{1:00}",
					(time / 60) % 60,
					time % 60);
			}
		}
		else
		{
			CancelInvoke();
			StartCoroutine(ProcessBonus());
		}
	}

	public void ClickCollectBonus()
	{
		StartCoroutine(ClickCollectBonusCo());
	}

	private IEnumerator ClickCollectBonusCo()
	{
		int bonus = 0;
		yield return StartCoroutine(PlayerDataStore.instance.QueryCollectBonus((value) => { bonus = value; }));
		Debug.Log("Get bonus = " + bonus);
		// The lobby is refreshed only when something was actually collected.
		if (bonus > 0)
		{
			Refresh();
		}
	}

	/// <summary>
	/// Redraws level, credit and gold with grouped digits, for example 1234567 as "1,234,567" in
	/// the current culture. It then re-evaluates the bonus buttons and toggles the gift badge and
	/// the buy-or-use double-up buttons.
	/// </summary>
	public void Refresh()
	{
		labelLevel.text = PlayerDataStore.instance.Level.ToString();
		labelCredit.text = PlayerDataStore.instance.Credit.ToString("#,##0");
		labelGold.text = PlayerDataStore.instance.Gold.ToString("#,##0");
		StartCoroutine(ProcessBonus());

		if (PlayerDataStore.instance.BadgeCount > 0)
		{
			iconGiftBadge.SetActive(true);
		}
		else
		{
			iconGiftBadge.SetActive(false);
		}

		if (PlayerDataStore.instance.DoubleUpCount > 0)
		{
			// Already bought gold card
			labelDoubleUpCount.text = PlayerDataStore.instance.DoubleUpCount.ToString();
			btnBuyDoubleUp.SetActive(false);
			btnDoubleUp.SetActive(true);
		}
		else
		{
			// Not bought gold card
			btnBuyDoubleUp.SetActive(true);
			btnDoubleUp.SetActive(false);
		}

		UIFriendGift.Instance.Show();
	}

	public void Menu()
	{
		popupMenu.SetActive(true);
	}

	public void EnterGame()
	{
		// Both the version check and player data must have succeeded before any machine can be
		// entered.
		if (!versionCheck || !isLogin)
			return;
		StartCoroutine(EnterGameCo());
	}

	/// <summary>
	/// Records the selected machine and fetches its jackpot. Only when that query succeeds does it
	/// clear PK mode and load the scene at GameIndex - 1; for example, GameIndex 1 loads "Game2".
	/// </summary>
	private IEnumerator EnterGameCo()
	{
		bool ret = false;
		int mId = GameIconManager.Instance.GameIndex;
		// Start query get jackpot
		PlayerDataStore.instance.CurretPlayMachineId = mId;
		yield return StartCoroutine(PlayerDataStore.instance.QueryGetJackpot(mId, (value) => { ret = value; }));
		// End query get jackpot

		if (ret)
		{
			PlayerDataStore.instance.IsPKMode = false;
			StartCoroutine(MyLoadSceneAsync(GameIconManager.Instance.GameIndex - 1));
		}
	}

	/// <summary>
	/// An index past the end of SceneNames shows an error and loads nothing. Otherwise the scene
	/// loads with activation held back until LOADDING_TIME seconds have passed, so the loading
	/// animation stays up for at least that long. t stops growing once activation is allowed, and
	/// the loop then waits for the load to finish.
	/// </summary>
	public IEnumerator MyLoadSceneAsync(int gameIndex)
	{
		if (gameIndex >= SceneNames.Length)
		{
			GameResponseError.instance.ShowMessage("Data Error", "Level index wrong", () =>
			{
				Debug.Log("Query Get Unfinished Room Fail confirm~");
			});
			yield break;
		}

        LoadingAni.SetActive(true);
		AsyncOperation ao = SceneManager.LoadSceneAsync(SceneNames[gameIndex]);
		ao.allowSceneActivation = false;
		float t = 0.0f;
		bool isNotSetAllow = true;
		while (!ao.allowSceneActivation || !ao.isDone)
		{
			if (isNotSetAllow && t > LOADDING_TIME)
			{
				ao.allowSceneActivation = true;
				isNotSetAllow = false;
			}
			else
			{
				t += Time.deltaTime;
			}
			yield return null;
		}
	}

	public void ShowPKRoomList()
	{
		StartCoroutine(ShowPKRoomListCo());
	}

	/// <summary>
	/// Fetches the room settings, then builds the list. The popup logo comes from the first
	/// setting. Old list items are destroyed and one item is added per setting, then the table is
	/// laid out and the scroll view reset again, so it matches the new content.
	/// </summary>
	private IEnumerator ShowPKRoomListCo()
	{
		bool ret = false;
		yield return StartCoroutine(PlayerDataStore.instance.QueryGetSetting((value) => { ret = value; }));
		if (ret)
		{
            popupPKRoomList.GetComponent<UIPopupPKRoomList>().SetLogo(PlayerDataStore.instance.Settings[0].mId);


			GameObject listRoot = PKList.transform.Find("Background/Scroll View/Table").gameObject;
			UITable table = listRoot.GetComponent<UITable>();

			UIScrollView scrollView = PKList.transform.Find("Background/Scroll View").GetComponent<UIScrollView>();

			PKList.SetActive(true);
			scrollView.ResetPosition();

			NGUITools.DestroyChildren(listRoot.transform);
			for (int i = 0; i < PlayerDataStore.instance.Settings.Length; i++)
			{
				GameObject item = NGUITools.AddChild(listRoot, PrefabPKListItem);
				item.GetComponent<UIPopupPKRoomListItem>().SetRoomSetting(PlayerDataStore.instance.Settings[i]);
			}
			table.Reposition();
			scrollView.ResetPosition();

			popupPKRoomList.SetActive(true);
		}
	}

	public void ShowGiftList()
	{
		// With no gifts pending, the gift list is not opened.
		if (PlayerDataStore.instance.BadgeCount == 0)
		{
			return;
		}
		popupGiftList.SetActive(true);
		popupGiftList.GetComponent<UIPopupGift>().Refresh();
	}

	/// <summary>
	/// Swaps every lobby control, background and music track to the PK set; EnterLobby does the
	/// reverse.
	/// </summary>
	public void EnterPKMode()
	{
		isPKMode = true;
		btnPK.SetActive(!isPKMode);
		btnPKPlay.SetActive(isPKMode);
		btnLobby.SetActive(isPKMode);
		btnPlay.SetActive(!isPKMode);
		Bgm.SetActive(!isPKMode);
		PkBgm.SetActive(isPKMode);
		LobbyBG.SetActive(false);
		TournamentLobbyBG.SetActive(true);
		TournamentTitleSprite.SetActive(true);
	}

	public void EnterLobby()
	{
		isPKMode = false;
		btnPK.SetActive(!isPKMode);
		btnPKPlay.SetActive(isPKMode);
		btnLobby.SetActive(isPKMode);
		btnPlay.SetActive(!isPKMode);
		Bgm.SetActive(!isPKMode);
		PkBgm.SetActive(isPKMode);
		LobbyBG.SetActive(true);
		TournamentLobbyBG.SetActive(false);
		TournamentTitleSprite.SetActive(false);
	}

	public void BuyDoubleUp()
	{
		popupBuyDoubleUp.SetActive(true);
	}

	public void BuyAutoCollect()
	{
		popupBuyAutoCollect.SetActive(true);
	}

	public void BindAccountByFacebook()
	{
		StartCoroutine(BindAccountByFacebookCo());
	}

	/// <summary>
	/// After a successful Facebook bind the whole startup sequence in Start runs again, reloading
	/// version, login and player data.
	/// </summary>
	public IEnumerator BindAccountByFacebookCo()
	{
		bool ret = false;
		yield return StartCoroutine(PlayerDataStore.instance.QueryBindAccountByFacebook((value) => { ret = value; }));
		if (ret)
		{
			StartCoroutine(Start());
		}
	}

	private IEnumerator InitHint()
	{
		// Polls once per frame until the daily bonus step reports it is finished.
		while (!IsDailyCollectFinish)
		{
			yield return null;
		}
		Hint.SetActive(true);
	}

	public void BuyCreditsGems()
	{
		popupPerchase.SetActive(true);
	}
}
