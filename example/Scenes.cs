// The scenes, built in code as their scene files would build them: one line an object, its depth
// by indentation, then after '|' its components and its buttons' wiring:
//   Comp      a component (a script, an NGUI widget or an engine part)
//   @Method   a button whose onClick calls Method on the nearest owner of that method
//   ~Method   an input whose onChange calls Method
//   >Name     a button that opens the object Name;  <  a button that closes its parent
//   x=V       the object's local x
// and after a second '|' the text of its label.
// A name ending in '-' starts inactive. Fields left empty are wired to the object of their name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Program calls Build after each scene load. Build reads the text that Spec returns for the scene
/// name and makes one GameObject per line. It then resolves button wiring and empty fields against
/// the finished tree before activating it.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Repeats row n times, replacing every '#' with name(i) for i from 1 to n and ending each copy
	/// with a newline. Rows("A#|UILabel", 2, i =&gt; "" + i) gives the two lines A1|UILabel and
	/// A2|UILabel.
	/// </summary>
	static string Rows(string row, int n, Func<int, string> name) =>
		string.Concat(Enumerable.Range(1, n).Select(i => row.Replace("#", name(i)) + "\n"));

	/// <summary>
	/// An inactive popup at depth 2 with five product rows at depth 3, so the third row's button is
	/// named BuyItem3 and calls BuyItem3 on its owner. The text starts with a newline, so it lands
	/// on its own line where a marker stood.
	/// </summary>
	static string Shop(string name, string script) => $@"
  {name}-|{script} UIPopupBGController
" + Rows("   LabelProduceDesc#|UILabel\n   LabelProducePrice#|UILabel\n   BuyItem#|@BuyItem#", 5, i => "" + i) + @"   Close|@Close
";

	/// <summary>
	/// An inactive error popup with title and detail labels. Confirm calls Confirm on the nearest
	/// ancestor component that has that method.
	/// </summary>
	static string ErrorPopup(string name) => $@"
  {name}-|UIShowError UIPopupBGController
   title|UILabel
   detail|UILabel
   Confirm|@Confirm
";

	/// <summary>
	/// A child need only be indented more than its parent. BG, at depth 2 under Popup at depth 0,
	/// becomes Popup's child because only entries at depth 2 or deeper are popped. Spec replaces
	/// the {error}, {doubleup} and {autocollect} markers.
	/// </summary>
	const string Lobby = @"
MainScript|MainMenu
Popup|UIPopupManager
  BG-
   BGText|UILabel|(backdrop)
{error}
  Popup_Menu_Gift-|UIPopupGift UIPopupBGController
   GridRoot|UIGrid
   Prefabs-
    PrefabItem|UIPopupGiftItem
     labelTitle|UILabel
     labelExpireTime|UILabel
     labelRewardTitle|UILabel
     labelReward|UILabel
     Photo|UITexture
     iconCredit
     iconGold
     Collect|@Collect
   CloseGift|@Close
  popupDailyBonus-|UIPopupDailyBonus UIPopupBGController
   LabelTitle|UILabel
   GridRoot|UIGrid
   Prefabs-
    PrefabItem|UISprite UIButton UIPopupDailyBonusItem
     LabelDay|UILabel
     LabelValuePrize|UILabel
     IconCredit
     IconGold
     Text|UILabel
   Left|@ClickLeftButton
   Right|@ClickRightButton
   CollectAll|@ClickCollectAll
  BuyDailyAutoCollect-|UIPopupBuyDailyAutoCollect UIPopupBGController
   LabelDays|UILabel
   LabelPrice|UILabel
   LabelAtLeastGet|UILabel
   BuyDaily|@ClickBuyDailyAutoCollect
   CloseBuyDaily|@Close
  ShowDailyAutoCollect-|UIPopupCollectDailyReward UIPopupBGController
   LabelDays|UILabel
   LabelBonus|UILabel
   CloseReward|@Close
{doubleup}{autocollect}
  popupPKRoomList-|UIPopupPKRoomList UIPopupBGController
   Logo|UISprite
   PKList
    Background
     Scroll View|UIScrollView
      Table|UITable
   Prefabs-
    PrefabPKListItem|UIPopupPKRoomListItem
     LabelName|UILabel
     LabelBet|UILabel
     Enter|@EnterRoom
   ClosePK|<
  UIPopupChangeNickname-|UIPopupChangeNickname UIPopupBGController
   UserInputField|UILabel
   Submit|@Submit
   CloseNickname|@Close
  PopupConnectFB-|UIPopupConnectFB UIPopupBGController
   ConnectFBTitle|UILabel|Connect to Facebook
   FBLogin|@FBLogin
   CloseFB|@Close
  PopupGiftFriend-|UIPopupGiftFriend UIPopupBGController
   GridRoot|UIGrid
   Prefabs-
    PrefabItem|UIToggle UIPopupGiftFriendItem
     Name|UILabel
     Photo|UITexture
   Send|@Send
   CloseFriend|@Close
  Announcement-|UIPopupAnnouncement UIPopupBGController
   AnnouncementTitle|UILabel|Announcement
  popupMenu-|UIPopupBGController
   MenuTitle|UILabel|Menu
   CloseMenu|<
  popupPerchase-|UIPopupBGController
   PerchaseTitle|UILabel|Buy Credits and Gems
   ClosePerchase|<
  popupNotEnoughGold-|UIPopupBGController
   NotEnoughTitle|UILabel|Not enough gems
   CloseNotEnough|<
Hint-
 HintLabel|UILabel|Tap a game to play
GameIconScrollView|UIScrollView
 Grid|GameIconManager UICenterOnChild
  Icon1|x=0
  Icon2|x=1.25
  Icon3|x=2.5
Prefabs-
 LockHintPrefab
  Hint
   HintText|UILabel
LobbyBG|LobbyBackgroundManager
TournamentLobbyBG-
TournamentTitleSprite-
 TournamentTitle|UILabel|Tournament
BGM|AudioSource
PKBGM-|AudioSource
LoadingAni-
 LoadingText|UILabel|Loading
ScrollingText|ScrollingTextManager
 label|UILabel
PlayerIdAndName|UIPlayerIdAndName
 PlayerId|UILabel
 PlayerName|UILabel
 PlayerPhoto|UITexture @ChangeNickname
FriendGiftButtons|UIFriendGift
 FriendGift-
  Value|UILabel
 SendGift-|@SendGiftBtnClick
labelLevel|UILabel
labelCredit|UILabel
labelGold|UILabel
labelPlayerName|UILabel
iconGiftBadge-
btnGift|@ShowGiftList
btnMenu|@Menu
btnBuyCreditsGems|@BuyCreditsGems
btnAnnouncement|>Announcement
btnConnectFB|>PopupConnectFB
btnPK|@EnterPKMode
btnLobby-|@EnterLobby
btnPKPlay-|@ShowPKRoomList
btnPlay|@EnterGame
 PlayText|UILabel|Play
btnBuyDoubleUp-|@BuyDoubleUp
btnDoubleUp-|@BuyDoubleUp
 labelDoubleUpCount|UILabel
btnBuyAutoCollect|@BuyAutoCollect
btnNextBonus-
 labelBonusCDTime|UILabel
btnGetNextBonus-|@ClickCollectBonus
 labelBonusCredit|UILabel
btnAutoCollect-
 labelAutoBonusCDTime|UILabel
btnGetAutoCollect-|@ClickCollectBonus
 labelAutoBonusCredit|UILabel
";

	/// <summary>
	/// The slot scenes share this layout. Each of the ten expanded rank rows ends in a newline, so
	/// UpdateRank lands on its own line at depth 2 and becomes a child of Rank. btnFly carries two
	/// open tokens, so one click activates both effect objects.
	/// </summary>
	const string Slot = @"
SlotMachine|SlotMain
 labelCredit|UILabel
 labelGold|UILabel
 labelDoubleUpCount|UILabel
 ExpGetFx-
  ExpGetFxText|UILabel|EXP UP
Panel|UIPopupManager
  BG-
   BGText|UILabel|(backdrop)
{error}
{doubleup}
  popupNotEnoughGold-|UIPopupBGController
   NotEnoughTitle|UILabel|Not enough gems
   CloseNotEnough|<
  PopupConnectFB-|UIPopupConnectFB UIPopupBGController
   ConnectFBTitle|UILabel|Connect to Facebook
   FBLogin|@FBLogin
   CloseFB|@Close
  JPWin-|JPWinController
   JPTitle|UILabel|Jackpot!
   JPClose|@Close
 btnRank|>Rank
 Rank-|UIInfoRank
{rank}  UpdateRank|@UpdateInfo
 SpinShowList|SpinShowList
  SpinShow|@Init
 btnDoubleUp|>PopupBuyDoubleUpGame
 btnConnectFB|>PopupConnectFB
 btnJackpot|>JPWin
 EXP_CB_01|Animator GetCoinExpMove
 COIN_CB_01|Animator GetCoinExpMove
 btnFly|>EXP_CB_01 >COIN_CB_01
{mermaid}";

	/// <summary>
	/// Appended only for MermaidSea, at depth 0 beside SlotMachine and Panel. EasterEgg holds its
	/// script and is also a button calling GentlemanTaps. Owner checks the clicked object's own
	/// components first.
	/// </summary>
	const string Mermaid = @"
EasterEgg|MermaidSeaEasterEgg @GentlemanTaps
 LOGO1|UILabel|Sister 1
 LOGO2-|UILabel|Sister 2
 LOGO3-|UILabel|Sister 3
Bubbles|MermaidSeaBubbleController
 Blur|ParticleRenderer EllipsoidParticleEmitter
 Flare|ParticleRenderer EllipsoidParticleEmitter
 BubblesShow|@Show
 BubblesHide|@Hide
";

	/// <summary>
	/// Each ~ token adds a call to that method, such as SetID for uiInputLoginId, to the input's
	/// onChange. The call goes to the first component up the parent chain that has the method.
	/// </summary>
	const string Thin = @"
ThinClient|ThinClient
 uiInputLoginId|UIInput ~SetID
 uiInputBet|UIInput ~SetBet
 uiInputRunCount|UIInput ~SetRunCount
 Login|@Login
 Start|@StartRoll
  uiLabelStart|UILabel|開始
 uiLabelCurrentRunCount|UILabel
 uiLabelCredits|UILabel
 uiLabelLog|UILabel
 uiLabelLevel|UILabel
";

	/// <summary>
	/// Returns the layout text for a scene name. The three slot machines share one layout and
	/// differ only in whether the mermaid part is appended.
	/// </summary>
	public static string Spec(string scene)
	{
		switch (scene)
		{
			case "SlotGame":
				return Lobby.Replace("{error}", ErrorPopup("Popup_Show_Error")).Replace("{doubleup}", Shop("popupBuyDoubleUp", "UIPopupBuyDoubleUp"))
					.Replace("{autocollect}", Shop("popupBuyAutoCollect", "UIPopupBuyAutoCollect"));
			// The rank rows use i.ToString("00"), giving objects PK_Player_01 to PK_Player_10.
			case "Game2": case "MermaidSea": case "OctopusEmpress":
				return Slot.Replace("{error}", ErrorPopup("Popup_Show_Error_Game")).Replace("{doubleup}", Shop("PopupBuyDoubleUpGame", "UIPopupBuyDoubleUpGame"))
					.Replace("{rank}", Rows("  PK_Player_#\n   Label_Nickname|UILabel\n   Label_Score|UILabel\n   ProPic|UITexture", 10, i => i.ToString("00")))
					.Replace("{mermaid}", scene == "MermaidSea" ? Mermaid : "");
			case "ThinClient": return Thin;
			// Any other name, such as MyJarTest or MoboJoySdkManager, becomes one object of that
			// name whose only token is the same name.
			default: return "\n" + scene + "|" + scene + "\n";
		}
	}

	/// <summary>
	/// Every non-nested Component type of the game assembly and of the engine assembly, keyed by
	/// simple name. The game assembly is enumerated first and GroupBy keeps that order, so on a
	/// name clash the game's type wins.
	/// </summary>
	static readonly Dictionary<string, Type> types = new[] { typeof(MainMenu).Assembly, typeof(GameObject).Assembly }
		.SelectMany(a => a.GetTypes()).Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsNested)
		.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

	// Builds the scene under an inactive root, wires it, then wakes it, as a scene load does.
	public static GameObject Build(string scene)
	{
		// The root stays inactive during building, so no child's Awake or OnEnable runs before
		// wiring and field filling are done.
		var root = new GameObject(scene);
		root.SetActive(false);
		// Holds the open ancestors with their indentation. The root's depth of -1 is below any
		// line's depth, so the root is never popped.
		var stack = new List<(int depth, Transform t)> { (-1, root.transform) };
		var wiring = new List<(GameObject go, string token)>();
		foreach (var line in Spec(scene).Split('\n').Where(l => l.Trim().Length > 0))
		{
			// Depth is the number of leading whitespace characters.
			int depth = line.Length - line.TrimStart().Length;
			var parts = line.Trim().Split('|');
			string name = parts[0];
			// A trailing '-' is stripped from the name and only makes the object start inactive.
			var go = new GameObject(name.TrimEnd('-'));
			go.SetActive(!name.EndsWith("-"));
			// Pops every entry at this depth or deeper, leaving the parent on top. After a Close
			// line at depth 3, a line at depth 2 pops depths 3 and 2 and is placed under the
			// depth-0 Popup.
			stack.RemoveAll(e => e.depth >= depth);
			go.transform.SetParent(stack[stack.Count - 1].t, false);
			stack.Add((depth, go.transform));
			// Tokens that are neither component names nor x= are kept until after the loop,
			// because the objects and methods they name may appear later in the text.
			foreach (var token in parts.Length > 1 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
			{
				if (types.TryGetValue(token, out var type)) go.AddComponent(type);
				else if (token.StartsWith("x=")) go.transform.localPosition = new Vector3(float.Parse(token.Substring(2)), 0, 0);
				else wiring.Add((go, token));
			}
			// Label text requires UILabel among the same line's components.
			if (parts.Length > 2) go.GetComponent<UILabel>().text = parts[2];
		}
		// Every Transform of the tree, including inactive ones and the root. The wiring and field
		// lookups below search this array.
		var all = root.GetComponentsInChildren<Transform>(true);
		foreach (var (go, token) in wiring)
		{
			// A '>' target is looked up at click time, not now. '<' deactivates the button's
			// parent. '@' and '~' resolve their owner now, so each method named must exist
			// somewhere in the scene, or First in Owner throws.
			var del = token[0] == '>' ? new EventDelegate(() => Named(all, token.Substring(1)).SetActive(true))
				: token[0] == '<' ? new EventDelegate(() => go.transform.parent.gameObject.SetActive(false))
				: new EventDelegate(Owner(go, all, token.Substring(1)), token.Substring(1));
			// An input takes its call on onChange. Any other token adds a UIButton if the object
			// has none, and several tokens add several calls to the same onClick.
			if (token[0] == '~') go.GetComponent<UIInput>().onChange.Add(del);
			else (go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>()).onClick.Add(del);
		}
		// Fills the public instance fields of game scripts that are still null. Value-typed fields
		// are never null and so are never wired; fields set by an initializer keep their value.
		foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m.GetType().Assembly == typeof(MainMenu).Assembly))
			foreach (var f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(mb) == null))
				f.SetValue(mb, Wire(f.FieldType, f.Name, mb.transform, all));
		// Sets links in the lobby whose field names don't match object names, plus data that no
		// object supplies. These run after the generic pass, so they overwrite it.
		if (scene == "SlotGame")
		{
			Named(all, "Grid").GetComponent<GameIconManager>().PlayBtn = Named(all, "btnPlay");
			Named(all, "MainScript").GetComponent<MainMenu>().popupGiftList = Named(all, "Popup_Menu_Gift");
			Named(all, "Announcement").GetComponent<UIPopupAnnouncement>().Url = "about:blank";
			Named(all, "ScrollingText").GetComponent<ScrollingTextManager>().texts = new[] { "Welcome to the slots!", "Collect your bonus every day." };
		}
		// Activating the root wakes each active object with its references already in place.
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// Returns the first object whose name matches in any letter case, or null. This is how the
	/// field expGetFx finds the object ExpGetFx.
	/// </summary>
	static GameObject Named(IEnumerable<Transform> all, string name) => all.FirstOrDefault(t => string.Equals(t.name, name, StringComparison.OrdinalIgnoreCase))?.gameObject;

	/// <summary>
	/// The method may be public or non-public, and UIButton components are never chosen. The search
	/// walks from the object itself up to the root, then falls back to the first component anywhere
	/// in the scene that has the method.
	/// </summary>
	static MonoBehaviour Owner(GameObject go, Transform[] all, string method)
	{
		bool Has(MonoBehaviour m) => m.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) != null && !(m is UIButton);
		for (var t = go.transform; t != null; t = t.parent)
			foreach (var m in t.GetComponents<MonoBehaviour>()) if (Has(m)) return m;
		return all.SelectMany(t => t.GetComponents<MonoBehaviour>()).First(Has);
	}

	// A field refers to the object of its name (in any case), searched below its owner first, then in the scene;
	// an array to the objects named Field1, Field2 …; a script of which the scene holds one, to it.
	static object Wire(Type type, string name, Transform owner, Transform[] all)
	{
		// Elements come from Field1, Field2 and so on up to Field99, stopping at the first gap.
		// For example, a UILabel[] field named LabelProduceDesc in a shop popup would get its five
		// rows. With no Field1, the field stays null.
		if (type.IsArray)
		{
			var items = Enumerable.Range(1, 99).Select(i => Wire(type.GetElementType(), name + i, owner, all)).TakeWhile(o => o != null).ToArray();
			var array = Array.CreateInstance(type.GetElementType(), items.Length);
			Array.Copy(items, array, items.Length);
			return items.Length > 0 ? array : null;
		}
		// Strings and other non-object types are left null.
		if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return null;
		// Skip(1) drops the owner itself, so the first search covers only its descendants. After
		// that, the whole scene is searched.
		var go = Named(owner.GetComponentsInChildren<Transform>(true).Skip(1), name) ?? Named(all, name);
		if (type == typeof(GameObject)) return go;
		// A named object without the component gives null. The single-instance fallback below
		// applies only to names that match no object.
		if (go != null) return go.GetComponent(type);
		var only = all.Select(t => t.GetComponent(type)).Where(c => c != null).ToArray();
		// A component type with exactly one instance in the scene is used whatever the field's
		// name. Zero or several instances leave the field null.
		return only.Length == 1 ? only[0] : null;
	}
}
