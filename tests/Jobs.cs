/*
 * Every test starts a new example process for the named scene, so nothing carries over in memory
 * between runs. State is shared only on purpose: a folder from Temp passed as the data argument,
 * or an address from Program.StartServer set as SERVER_URL, is handed to a second or third Run
 * when a test checks what a later session sees. FB_USER is set from fbUser for runs that log in as
 * a different Facebook user. Tests compare label text only, so a changed label name or number
 * format breaks them even when the behaviour is right.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Each job from its start: the example runs as a process, fed typed lines (';' between them), and
// each 'show' gives one block of "label: text" lines.
public class Jobs
{
	/// <summary>
	/// Shared opening. After 3 s the daily reward is collected, taking credit from 100,000 to
	/// 101,200 as DailyBonusPagesCollectAndOffer checks, and the follow-up offer is closed, so
	/// later steps start in a clear lobby with 101,200 credit and 50 gold.
	/// </summary>
	const string Start = "wait 3;click CollectAll;wait 1;click CloseBuyDaily;wait 0.5;";

	/// <summary>
	/// ReadToEnd runs before WaitForExit so the child never blocks on a full output pipe. The
	/// returned array's element n is the text printed for the n-th show.
	/// </summary>
	static string[] Run(string scene, string script, string data = null, string server = null, string fbUser = null)
	{
		var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		info.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "example.dll"));
		info.ArgumentList.Add(scene);
		if (data != null) info.ArgumentList.Add(data);
		if (server != null) info.Environment["SERVER_URL"] = server;
		if (fbUser != null) info.Environment["FB_USER"] = fbUser;
		using var p = Process.Start(info);
		// Each ';' becomes a newline so every command is one input line, and the trailing newline
		// ends the last command. Closing stdin tells the example there is no further input.
		p.StandardInput.Write(script.Replace(';', '\n') + "\n");
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output.Split("--\n");
	}

	/// <summary>
	/// Each call makes a new empty folder, so a test that passes it as data sees none of the
	/// account files left by other tests.
	/// </summary>
	static string Temp() => Directory.CreateTempSubdirectory("slottest").FullName;

	[Fact]
	public void LobbyStartsForANewGuest()
	{
		// Expected values for a fresh guest: level 1, 100,000 credit, 50 gold and id 1001. The tap
		// hint is absent because the daily reward popups are still open, as
		// DailyBonusPagesCollectAndOffer shows.
		var show = Run("lobby", "wait 3;show")[0];
		foreach (var line in new[] { "labelLevel: 1\n", "labelCredit: 100,000\n", "labelGold: 50\n", "PlayerName: Player#1001\n",
			"PlayerId: 1001\n", "HintText: Level [FFFF00]15[-] Unlock\n", "HintText: Level [FFFF00]25[-] Unlock\n",
			"labelBonusCredit: 1100\n", "label: Welcome to the slots!\n", "PlayText: Play\n" })
			Assert.Contains(line, show);
		Assert.DoesNotContain("HintLabel", show);
	}

	[Fact]
	public void RefusedVersionLeavesTheLobbyUnusable()
	{
		// The server is started with "0.9", while the stub's Application.version is "1.0". The
		// lobby then gets no credit or player id, and btnPlay leads to no loading screen.
		var show = Run("lobby", "wait 3;show;click btnPlay;wait 1;show", null, Program.StartServer("0.9"));
		Assert.Contains("labelCredit: \n", show[0]);
		Assert.DoesNotContain("PlayerId: 10", show[0]);
		Assert.DoesNotContain("Loading", show[1]);
	}

	[Fact]
	public void DailyBonusPagesCollectAndOffer()
	{
		// Blocks in order: first reward page (LV1–LV20, 30 days, day 1 collectable for 1,200);
		// second page (LV21–LV40, nothing collectable); after collecting (101,200 credit and a 30
		// gem offer, still no hint); after closing the offer (hint shown).
		var show = Run("lobby", "wait 3;show;click Right;show;click Left;click CollectAll;wait 1;show;click CloseBuyDaily;wait 0.5;show");
		Assert.Contains("LabelTitle: [FFEE2D]LV1[-] - [FFEE2D]LV20[-] Daily Reward", show[0]);
		Assert.Equal(30, Regex.Matches(show[0], "LabelDay: DAY").Count);
		Assert.Contains("LabelDay: DAY 1\nLabelValuePrize: 1,200\nText: Collect\n", show[0]);
		Assert.Contains("LabelTitle: [FFEE2D]LV21[-] - [FFEE2D]LV40[-] Daily Reward", show[1]);
		Assert.DoesNotContain("Text: Collect", show[1]);
		Assert.Contains("labelCredit: 101,200\n", show[2]);
		Assert.Contains("auto collect [FFEE2D]7 Days[-]  Daily Reward", show[2]);
		Assert.Contains("LabelPrice: 30 Gems", show[2]);
		Assert.DoesNotContain("HintLabel", show[2]);
		Assert.Contains("HintLabel: Tap a game to play", show[3]);
	}

	[Fact]
	public void TimedBonusCollectsThenCountsDown()
	{
		var show = Run("lobby", Start + "click btnGetNextBonus;wait 1;show;click btnBuyAutoCollect;wait 0.5;click BuyItem1;wait 1;show");
		// 102,300 is 101,200 plus the 1,100 timed bonus shown as labelBonusCredit in
		// LobbyStartsForANewGuest. The countdown pattern accepts 10:02 down to 09:50, so small
		// timing drift between the click and show does not fail the test.
		Assert.Contains("labelCredit: 102,300\n", show[0]);
		Assert.Matches("labelBonusCDTime: (10:0[0-2]|09:5\\d)\n", show[0]);
		Assert.DoesNotContain("labelBonusCredit", show[0]);
		// Buying auto collect takes gold from 50 to 40.
		Assert.Contains("labelGold: 40\n", show[1]);
		Assert.Matches("labelAutoBonusCDTime: (10:0[0-2]|09:5\\d)\n", show[1]);
	}

	[Fact]
	public void ShopsCheckGoldAndBuy()
	{
		// Gold trace: the 30 gem daily offer takes 50 to 20. BuyItem3 is refused with 20 gold, and
		// the shop then closes. After closing the notice, BuyItem1 takes 20 to 10 and grants 5
		// double-ups.
		var show = Run("lobby", "wait 3;click CollectAll;wait 1;click BuyDaily;wait 1;show;click btnBuyDoubleUp;wait 0.5;show;click BuyItem3;wait 1;show;click CloseNotEnough;click btnBuyDoubleUp;wait 0.5;click BuyItem1;wait 1;show");
		Assert.Contains("labelGold: 20\n", show[0]);
		Assert.Contains("LabelProduceDesc5: Double the winning 100 times\nLabelProducePrice5: 100 Gems", show[1]);
		Assert.Contains("NotEnoughTitle: Not enough gems", show[2]);
		Assert.DoesNotContain("LabelProduceDesc1", show[2]);
		Assert.Contains("labelGold: 10\n", show[3]);
		Assert.Contains("labelDoubleUpCount: 5\n", show[3]);
	}

	[Fact]
	public void ChooseAndEnterAGame()
	{
		// Dragging by -1.2 leaves no Play text; dragging back by 1.3 restores it. Within 0.3 s of
		// btnPlay the loading text shows, and 4 s later the slot scene's counters have replaced
		// the lobby's PlayerId.
		var show = Run("lobby", Start + "drag GameIconScrollView -1.2;wait 0.2;show;drag GameIconScrollView 1.3;wait 0.2;show;click btnPlay;wait 0.3;show;wait 4;show");
		Assert.DoesNotContain("PlayText", show[0]);
		Assert.Contains("PlayText: Play", show[1]);
		Assert.Contains("LoadingText: Loading", show[2]);
		Assert.Contains("labelDoubleUpCount: 0\n", show[3]);
		Assert.DoesNotContain("PlayerId", show[3]);
	}

	[Fact]
	public void TournamentRoomEnteredThenResumed()
	{
		// Both runs use the same data folder and server. The second run makes no clicks, yet it
		// shows the slot scene's labelDoubleUpCount within 5 s, so the entered tournament room is
		// resumed. Only one rank row is listed, the player's own, with score 0.
		string server = Program.StartServer(), data = Temp();
		var show = Run("lobby", Start + "click btnPK;show;click btnLobby;show;click btnPK;click btnPKPlay;wait 1;show;click Enter;wait 4;click btnRank;click UpdateRank;wait 1;show", data, server);
		Assert.Contains("TournamentTitle: Tournament", show[0]);
		Assert.DoesNotContain("TournamentTitle", show[1]);
		Assert.Contains("LabelName: Classic Tournament\nLabelBet: 100\nLabelName: Mermaid Sea Tournament", show[2]);
		Assert.Contains("Label_Nickname: [FFD83C]You[-]\nLabel_Score: 0\n", show[3]);
		Assert.Single(Regex.Matches(show[3], "Label_Nickname"));
		Assert.Contains("labelDoubleUpCount: 0\n", Run("lobby", "wait 5;show", data, server)[0]);
	}

	[Fact]
	public void GiftListCollects()
	{
		// 111,200 is 101,200 plus the 10000 welcome gift. After collecting, the gift list shows no
		// titles, even when reopened.
		var show = Run("lobby", Start + "click btnGift;wait 1;show;click Collect;wait 1;show;click btnGift;wait 1;show");
		Assert.Contains("labelTitle: Welcome\n", show[0]);
		Assert.Contains("labelRewardTitle: Welcome gift\nlabelReward: 10000\n", show[0]);
		Assert.Contains("labelCredit: 111,200\n", show[1]);
		Assert.DoesNotContain("labelTitle", show[1] + show[2]);
	}

	[Fact]
	public void NicknameIsPrefilledAndSaved()
	{
		var show = Run("lobby", Start + "click PlayerPhoto;wait 0.3;show;type UserInputField Bob;click Submit;wait 1;show");
		Assert.Contains("UserInputField: Player#1001\n", show[0]);
		Assert.Contains("PlayerName: Bob\n", show[1]);
		Assert.DoesNotContain("UserInputField", show[1]);
	}

	[Fact]
	public void FacebookLoginBindsTheAccount()
	{
		string data = Temp();
		// The Facebook login writes account.json into the given data folder, holding the facebook
		// id and the friend ids checked below.
		var show = Run("lobby", Start + "click btnConnectFB;show;click FBLogin;wait 3;show", data);
		Assert.Contains("ConnectFBTitle", show[0]);
		Assert.Contains("PlayerName: Amy Lin\n", show[1]);
		string account = File.ReadAllText(Path.Combine(data, "account.json"));
		Assert.Contains("\"facebookID\":\"100001\"", account);
		Assert.Contains("\"friends\":[\"100002\",\"100003\",\"100004\"]", account);
	}

	[Fact]
	public void FriendGiftGoesToChosenFriends()
	{
		// The first run logs in as user 100002 against the same server so that Ben exists there.
		// The main run sends a 1,000 gift, after which Ben is no longer listed. A third run as
		// 100002 then finds the gift from Amy Lin.
		string server = Program.StartServer(), ben = "click btnConnectFB;click FBLogin;wait 3;";
		Run("lobby", "wait 3;" + ben, null, server, "100002");
		var show = Run("lobby", Start + "click SendGift;show;click FBLogin;wait 3;click SendGift;wait 0.5;show;click PrefabItem(Clone) 1;click Send;wait 1;show", null, server);
		Assert.Contains("ConnectFBTitle", show[0]);
		Assert.Contains("Name: Ben Carter\n", show[1]);
		Assert.Contains("Name: Chloe Wu\n", show[1]);
		Assert.Contains("Value: 1,000\n", show[2]);
		Assert.DoesNotContain("Name: Ben", show[2]);
		var gifts = Run("lobby", "wait 3;" + ben + "click btnGift;wait 1;show", null, server, "100002")[0];
		Assert.Contains("labelRewardTitle: Amy Lin\nlabelReward: 1000\n", gifts);
	}

	[Fact]
	public void AnnouncementAndPopupsWithBackdrop()
	{
		// The backdrop text appears only while a popup is open. Typing "close" to WebViewObject
		// closes the announcement, and both the backdrop and the web view disappear. The web view
		// line reports its URL, the margins it was given, the count of evaluated scripts and its
		// visibility.
		var show = Run("lobby", Start + "show;click btnAnnouncement;wait 0.3;show;type WebViewObject close;wait 0.3;show;click btnMenu;show");
		Assert.DoesNotContain("BGText", show[0]);
		Assert.Contains("BGText: (backdrop)\nAnnouncementTitle: Announcement\n", show[1]);
		Assert.Contains("WebViewObject: about:blank margins (128, 5, 128, 5) scripts 1 visible", show[1]);
		Assert.DoesNotContain("BGText", show[2]);
		Assert.DoesNotContain("WebViewObject", show[2]);
		Assert.Contains("BGText: (backdrop)\nMenuTitle: Menu\n", show[3]);
	}

	[Fact]
	public void SlotSceneShopFlyJackpotAndEasterEgg()
	{
		// Gold trace from 50: BuyItem2 leaves 30 gold and 10 double-ups, and BuyItem5 at 100 gems
		// is then refused. EXP UP appears between 0.5 s and 2 s after btnFly.
		var show = Run("lobby", Start + "click btnPlay;wait 4;click btnDoubleUp;wait 0.5;click BuyItem2;wait 1;show;click btnDoubleUp;wait 0.5;click BuyItem5;wait 0.5;show;click CloseNotEnough;click btnFly;wait 0.5;show;wait 1.5;show;click btnJackpot;show;click JPClose;show");
		Assert.Contains("labelGold: 30\nlabelDoubleUpCount: 10\n", show[0]);
		Assert.Contains("NotEnoughTitle: Not enough gems", show[1]);
		Assert.DoesNotContain("LabelProduceDesc1", show[1]);
		Assert.DoesNotContain("ExpGetFxText", show[2]);
		Assert.Contains("ExpGetFxText: EXP UP", show[3]);
		Assert.Contains("JPTitle: Jackpot!", show[4]);
		Assert.DoesNotContain("JPTitle", show[5]);
		// In the second tournament room, five EasterEgg taps show LOGO1; a sixth tap replaces it
		// with LOGO2.
		var egg = Run("lobby", Start + "click btnPK;click btnPKPlay;wait 1;click Enter 2;wait 4;show;click EasterEgg;click EasterEgg;click EasterEgg;click EasterEgg;click EasterEgg;show;click EasterEgg;show");
		Assert.Contains("LOGO1: Sister 1", egg[1]);
		Assert.Contains("LOGO2: Sister 2", egg[2]);
		Assert.DoesNotContain("LOGO1", egg[2]);
	}

	[Fact]
	public void ThinClientRollsAndShowsCredits()
	{
		// The first Login, made before any id is typed, is refused, and so is a run count of 0.
		// Final credits are 100000 minus two 100 bets plus the wins parsed from the log. For
		// example, wins of 50 and 0 give 99,850.
		var show = Run("thinclient", "wait 0.5;click Login;type uiInputLoginId 42;click Login;wait 1;type uiInputRunCount 0;click Start;type uiInputRunCount 2;type uiInputBet 100;click Start;wait 7;show")[0];
		string log = Regex.Match(show, "uiLabelLog: (.*)\n").Groups[1].Value;
		Assert.StartsWith("ID不可為0 ！！ / Login with ID : 42 / 執行次數不可為0 ！！ / 執行2 次開始！！ / [1]贏得 ", log);
		Assert.EndsWith("執行2 次結束！！", log);
		long wins = Regex.Matches(log, "贏得 (\\d+) credit").Sum(m => long.Parse(m.Groups[1].Value));
		Assert.Contains("uiLabelCredits: " + (100000 - 200 + wins) + "\n", show);
		Assert.Contains("uiLabelLevel: 1\n", show);
		Assert.Contains("uiLabelStart: 開始\n", show);
	}

	[Fact]
	public void JarAddsThroughJava() => Assert.Contains("1 + 2 = 3\n", string.Join("", Run("jar", "wait 2")));

	/// <summary>
	/// The output of the two-second run must contain the ad load attempt followed directly by the
	/// no-ad callback.
	/// </summary>
	[Fact]
	public void AdSdkReportsNoAdOnAndroid() => Assert.Contains("try loadAD!\n===onNoAD===\n", string.Join("", Run("ad", "wait 2")));
}
