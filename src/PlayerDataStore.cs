/*
 * Talks to the game server and holds the player's state. One instance is made on first use of
 * instance and kept across scene loads, and its Awake loads the saved account file. Each public
 * query returns an IEnumerator that callers run as a coroutine. Query posts the command, applies
 * any returned player state to the fields and recomputes Level from Exp. It then passes the
 * reader's result, or a default on failure, to the callback. Of the queries, only the Login and
 * Facebook binding readers save the account.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// The game server's client. Each query posts {"cmd":...,"id":playerID,...} as JSON to ServerURL and reads a JSON
// answer {"ok":true,...} or {"ok":false,"error":...}; a "player" in the answer is the player's new state.
public class PlayerDataStore : MonoBehaviour
{
	/// <summary>
	/// Created by instance rather than found in a scene.
	/// </summary>
	private static PlayerDataStore _instance;
	/// <summary>
	/// Set before any scene loads and not saved with the account.
	/// </summary>
	public static string ServerURL;

	// Account data, saved on the device
	public int playerID;
	public string facebookID;
	public string facebookEmail;
	public string[] friends;
	public bool isPlayBGM = true;
	public bool isPlaySound = true;

	// Player data, from the server; times are Unix seconds
	public int PlayerId;
	public string Nickname = string.Empty;
	/// <summary>
	/// Overwritten from Exp after every player update, so a level in the answer does not stick.
	/// </summary>
	public int Level;
	public long Exp;
	public long Credit;
	public int Gold;
	public int Spin;
	public int Machine;
	public long NextDailyCollect;
	/// <summary>
	/// Answer keys must match these field names as spelled.
	/// </summary>
	public long NextBounsCollect;
	public int BonusCollectCount;
	public int DailyCollectCount;
	public int DoubleUpCount;
	public int BadgeCount;
	public long ShareablePool;
	public long ShareableTime;
	public bool IsPKMode;
	public int CurretPlayMachineId;
	public PLAYERROOM ResumePKRoom = new PLAYERROOM();
	public PLAYERROOM[] Settings;
	public DAILYBONUS[] Dailies;
	public DAILYBONUS[] EnabledDailies;
	public int CurrentDay;
	public COLLECTEDDAILYBONUS CollectedDailyBonus;

	public class PRODUCT { public int id; public int quantity; public int price; }
	public class DAILYBONUS { public int id; public int day; public long credit; public int gold; }
	public class COLLECTEDDAILYBONUS { public DAILYBONUS[] dailies; public long credit; public int gold; }
	public class PLAYEREVENT { public int id; public string title; public int groupId; public string content; public long expireTime; public int gold; public long credit; }
	public class RIVAL { public int id; public string scopedId; public string nickName; public long score; }
	public class PLAYERROOM { public int id; public int mId; public string name; public long bet; }

	/// <summary>
	/// Reader for answers that carry nothing beyond ok and player. Success gives true and failure
	/// gives false.
	/// </summary>
	private static readonly Func<JObject, bool> Done = a => true;

	public static PlayerDataStore instance
	{
		get
		{
			// Unity's null check also treats a destroyed instance as null, so a new one is made.
			if (_instance == null)
			{
				// AddComponent runs Awake at once, so the saved account is loaded before the
				// instance is returned.
				_instance = new GameObject("PlayerDataStoreContainer").AddComponent<PlayerDataStore>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private static string AccountPath
	{
		get { return Path.Combine(Application.persistentDataPath, "account.json"); }
	}

	void Awake()
	{
		// Only keys present in the file overwrite fields. With no file, the defaults stand.
		if (File.Exists(AccountPath))
			JsonConvert.PopulateObject(File.ReadAllText(AccountPath), this);
	}

	public void WriteAccountData()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		// Only the device-side fields are saved; server data is fetched again.
		File.WriteAllText(AccountPath, JsonConvert.SerializeObject(new { playerID, facebookID, facebookEmail, friends, isPlayBGM, isPlaySound }));
	}

	// Posts one request and hands read(answer) to the callback, or default(T) when the server refuses or can't be reached.
	private IEnumerator Query<T>(string cmd, object args, Action<T> callback, Func<JObject, T> read)
	{
		// An anonymous args object becomes the request's fields. Null args send only cmd and id.
		JObject request = args == null ? new JObject() : JObject.FromObject(args);
		request["cmd"] = cmd;
		// Login's args already carry id, so this fills the id only for the other commands.
		if (request["id"] == null) request["id"] = playerID;
		WWW www = new WWW(ServerURL, Encoding.UTF8.GetBytes(request.ToString(Formatting.None)));
		yield return www;
		JObject answer = null;
		if (www.error == null)
		{
			// An unparsable body is treated like a refusal.
			try { answer = JObject.Parse(www.text); } catch (JsonException) { }
			// A missing or false ok counts as a refusal.
			if (answer != null && (bool?)answer["ok"] != true)
			{
				Debug.Log(cmd + " refused: " + answer["error"]);
				answer = null;
			}
		}
		else
		{
			Debug.Log(cmd + " failed: " + www.error);
		}
		// Player state is applied before the reader and the callback run, so both see the new
		// values.
		if (answer != null && answer["player"] != null) ApplyPlayer(answer["player"]);
		// With no callback, the reader is never called. On failure the callback gets default(T):
		// false, 0 or null.
		if (callback != null) callback(answer == null ? default(T) : read(answer));
	}

	private void ApplyPlayer(JToken player)
	{
		JsonConvert.PopulateObject(player.ToString(), this);
		// The level table is loaded on the first update that needs it.
		if (GameDataStore.instance.LevelUpTable == null) GameDataStore.instance.LoadLevelUpTable();
		Level = GameDataStore.instance.GetLevelFromExp(Exp);
	}

	public IEnumerator CheckVersion(object[] parms, Action<bool> callback)
	{
		return Query("CheckVersion", new { parms }, callback, Done);
	}

	public IEnumerator LoginAccount(Action<bool> callback, int id)
	{
		// Id 0 is the saved account, or a new guest one when none is saved yet.
		return Query("Login", new { id = id > 0 ? id : playerID }, callback, a =>
		{
			// Evaluated when the answer arrives, before playerID changes. Id 0 with no saved
			// account creates a new guest and saves it. Id 0 with saved account 42 logs in as 42.
			// Id 7 logs in as 7 without saving.
			bool isNewGuest = id == 0 && playerID == 0;
			playerID = (int)a["playerId"];
			if (isNewGuest) WriteAccountData();
			return true;
		});
	}

	public IEnumerator GetPlayer(Action<bool> callback)
	{
		return Query("GetPlayer", null, callback, a =>
		{
			// Gives the countdown timer the server's clock.
			CDTimer.instance.SetCurrentTime((long)a["time"]);
			return true;
		});
	}

	public IEnumerator QuerySetNickname(string nickname, Action<bool> callback)
	{
		return Query("SetNickname", new { nickname }, callback, Done);
	}

	public IEnumerator QureyListDaily(Action<bool> callback)
	{
		return Query("ListDaily", null, callback, a =>
		{
			Dailies = a["dailies"].ToObject<DAILYBONUS[]>();
			return true;
		});
	}

	public IEnumerator QureyCalculateDaily(Action<bool> callback)
	{
		// Sends the current level; the answer sets the current day and the days that can be
		// collected.
		return Query("CalculateDaily", new { level = Level }, callback, a =>
		{
			CurrentDay = (int)a["currentDay"];
			EnabledDailies = a["enabled"].ToObject<DAILYBONUS[]>();
			return true;
		});
	}

	public IEnumerator QureyCollectDaily(Action<bool> callback)
	{
		return Query("CollectDaily", new { level = Level }, callback, a =>
		{
			CollectedDailyBonus = a["collected"].ToObject<COLLECTEDDAILYBONUS>();
			return true;
		});
	}

	public IEnumerator QueryCalculateBonus(Action<int> callback)
	{
		// A failed query gives 0, the same as a zero bonus.
		return Query("CalculateBonus", new { level = Level }, callback, a => (int)a["bonus"]);
	}

	public IEnumerator QueryCollectBonus(Action<int> callback)
	{
		return Query("CollectBonus", new { level = Level }, callback, a => (int)a["bonus"]);
	}

	public IEnumerator QueryListProduct(int categoryId, Action<PRODUCT[]> callback)
	{
		// A failed query gives null.
		return Query("ListProduct", new { categoryId }, callback, a => a["products"].ToObject<PRODUCT[]>());
	}

	public IEnumerator QueryBuyProduct(int id, Action<bool> callback)
	{
		return Query("BuyProduct", new { productId = id }, callback, Done);
	}

	public IEnumerator QueryGetJackpot(int mId, Action<bool> callback)
	{
		return Query("GetJackpot", new { mId }, callback, Done);
	}

	public IEnumerator QueryGetSetting(Action<bool> callback)
	{
		return Query("GetSetting", null, callback, a =>
		{
			Settings = a["settings"].ToObject<PLAYERROOM[]>();
			return true;
		});
	}

	public IEnumerator QueryEnterRoom(int roomId, Action<bool> callback)
	{
		return Query("EnterRoom", new { roomId }, callback, Done);
	}

	public IEnumerator QueryGetUnfinishedRoom(Action<bool> callback)
	{
		return Query("GetUnfinishedRoom", null, callback, a =>
		{
			ResumePKRoom = a["room"].ToObject<PLAYERROOM>();
			return true;
		});
	}

	public IEnumerator QueryGetRoomRival(Action<RIVAL[]> callback)
	{
		return Query("GetRoomRival", null, callback, a => a["rivals"].ToObject<RIVAL[]>());
	}

	public IEnumerator QueryListEvent(Action<PLAYEREVENT[]> callback)
	{
		return Query("ListEvent", null, callback, a =>
		{
			PLAYEREVENT[] events = a["events"].ToObject<PLAYEREVENT[]>();
			// The badge shows the event count. On failure it is left unchanged.
			BadgeCount = events.Length;
			return events;
		});
	}

	public IEnumerator QueryCollectEvent(int id, Action<bool> callback)
	{
		return Query("CollectEvent", new { eventId = id }, callback, Done);
	}

	public IEnumerator QueryGiveFriendGift(List<string> facebookIds, Action<bool> callback)
	{
		return Query("GiveFriendGift", new { facebookIds }, callback, Done);
	}

	public IEnumerator QueryGiveFacebookFriendGift(List<string> facebookIds)
	{
		// With no callback, only the returned player state is applied.
		return Query<bool>("GiveFacebookFriendGift", new { facebookIds }, null, Done);
	}

	public IEnumerator QueryBindAccountByFacebook(Action<bool> callback)
	{
		// The server may answer another account already bound to this Facebook id; that one is logged in and saved.
		return Query("BindAccountByFacebook", new { facebookId = facebookID, email = facebookEmail }, callback, a =>
		{
			playerID = (int)a["playerId"];
			WriteAccountData();
			return true;
		});
	}

	public IEnumerator QueryRollResult(long bet, Action<int[]> callback)
	{
		// The machine sent is CurretPlayMachineId, which must be set before spinning. A failed
		// query gives null.
		return Query("RollResult", new { bet, mId = CurretPlayMachineId }, callback, a => a["result"].ToObject<int[]>());
	}
}
