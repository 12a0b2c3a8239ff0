/*
 * A test panel that logs in a player and sends repeated roll requests through PlayerDataStore. The
 * input handlers parse user id, run count and bet into fields. Login runs LoginCo, which counts
 * the player as logged in only when both login and player fetch succeed. StartRoll toggles a
 * repeating DoRoll every two seconds; each tick starts one GetResultFromServerCo unless a reply is
 * pending. Successful replies are counted until runCount is reached, and then StopRoll cancels the
 * repeat. Every message goes through AddLog into a ten-line LimitedQueue shown in uiLabelLog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ThinClient : MonoBehaviour {
	public UILabel uiLabelCurrentRunCount;
	public UILabel uiLabelCredits;
	public UILabel uiLabelStart;
	public UILabel uiLabelLog;
	public UILabel uiLabelLevel;
	public UIInput uiInputLoginId;
	public UIInput uiInputBet;
	public UIInput uiInputRunCount;

	private bool isRunning;
	private bool isWaitingResult;
	private bool isLoggedin;
	private int userId;
	private int runCount;
	private int currentRunCount;
	private long bet;
	private long credit;
	/// <summary>
	/// Keeps only the last ten log lines; the eleventh AddLog drops the first.
	/// </summary>
	private LimitedQueue<string> logOutput;

	// Use this for initialization
	void Start () {
		userId = 0;
		runCount = 0;
		currentRunCount = 0;
		// Default bet, kept until SetBet parses the bet input.
		bet = 100;
		logOutput = new LimitedQueue<string>(10);
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetID () {
		// If parsing fails, userId becomes 0, which Login refuses.
		int.TryParse (uiInputLoginId.value, out userId);
	}

	public void SetRunCount () {
		// Input that fails to parse sets runCount to 0, so StartRoll will not start.
		int.TryParse (uiInputRunCount.value, out runCount);
	}

	public void SetBet () {
		// Input that fails to parse sets bet to 0, replacing the default of 100, and StartRoll
		// then rejects it.
		long.TryParse (uiInputBet.value, out bet);
	}

	public void Login () {
		if(userId > 0) {
			StartCoroutine(LoginCo ());
		}else {
			AddLog("ID不可為0 ！！");
		}
	}

	IEnumerator LoginCo () {
		bool isLogin = false;
		// The callback result is read only after the nested coroutine finishes, so isLogin is
		// final at this point.
		yield return StartCoroutine (PlayerDataStore.instance.LoginAccount(_value =>{
			isLogin = _value;
		},userId));
		
		if(isLogin) {
			// Set before GetPlayer runs and cleared again below if the player data cannot be
			// fetched.
			isLoggedin = true;
			bool isGetPlayer = false;
			yield return StartCoroutine(PlayerDataStore.instance.GetPlayer(_value =>{
				isGetPlayer = _value;
			}));
			
			if(isGetPlayer) {
				credit = PlayerDataStore.instance.Credit;
				UpdatePlayerData();				
				AddLog("Login with ID : " + PlayerDataStore.instance.playerID.ToString());
			} else {
				isLoggedin = false;
				AddLog("使用ID " + userId.ToString() + " 登入時取得玩家資料失敗！！");
			}

		} else {
			AddLog("使用ID " + userId.ToString() + "登入失敗");
		}
	}

	public void StartRoll() {
		if (runCount < 1) {
			AddLog("執行次數不可為0 ！！");
			return;
		}
		if (bet < 1) {
			AddLog("Bet不可為0 ！！");
			return;
		}

		// The same button starts and stops. With no pending invoke it schedules DoRoll two seconds
		// from now and every two seconds after that. When not logged in, neither branch runs and
		// nothing is logged.
		if (!IsInvoking () && isLoggedin && runCount > 0 ) {
			InvokeRepeating ("DoRoll", 2.0f, 2.0f);
			uiLabelStart.text = "停止";
			AddLog("執行" + runCount.ToString() + " 次開始！！");
		} else if (IsInvoking() && isLoggedin) {
			currentRunCount = 0;
			UpdateCurrentRunCount();
			uiLabelStart.text = "開始";
			AddLog("停止執行 ！！");
			CancelInvoke();
		}

	}

	/// <summary>
	/// Example with runCount 3: each tick whose previous reply has arrived sends one request. After
	/// the third successful reply, the next tick logs the end and stops.
	/// </summary>
	public void DoRoll() {
		// A tick while a request is still out sends nothing, so requests never overlap.
		if (isWaitingResult) return;
		if (currentRunCount < runCount) {
			StartCoroutine (GetResultFromServerCo());
		} else {
			AddLog("執行" + currentRunCount.ToString() + " 次結束！！");
			StopRoll();
		}

	}

	IEnumerator GetResultFromServerCo () {

		int[] result = null;
		isWaitingResult = true;
		yield return StartCoroutine (PlayerDataStore.instance.QueryRollResult( bet ,_value =>{
			result = _value;
		}));
		// Cleared before the stop check below, so a reply that arrives after stopping still
		// releases the next run.
		isWaitingResult = false;
		// A reply that comes after the run was stopped is not counted.
		if (!IsInvoking ()) yield break;

		if( result != null) {
			int score = result[9];
			// Only non-null replies count toward runCount, so a failed request is retried on a
			// later tick.
			currentRunCount += 1;
			UpdateCurrentRunCount();
			// Level and credit are refreshed from PlayerDataStore, not from the reply array.
			UpdatePlayerData();
			AddLog("[" + currentRunCount.ToString() + "]贏得 " + score.ToString() + " credit");
		} else {
			AddLog("無法從server取得結果 ！！");
		}

	}

	public void StopRoll () {
		if (IsInvoking ()) {
			// Resets progress so the next start counts from zero. This also stops the repeat
			// StartRoll started, because it cancels every invoke on this component.
			currentRunCount = 0;
			UpdateCurrentRunCount();
			uiLabelStart.text = "開始";
			CancelInvoke();
		}
	}

	public void UpdatePlayerData() {
		UpdateLevel();
		credit = PlayerDataStore.instance.Credit;
		UpdateCredit();
	}

	public void UpdateCredit() {
		uiLabelCredits.text = credit.ToString();
	}

	public void UpdateCurrentRunCount() {
		// The total comes first, so "5 / 2" means two of five rolls are done.
		var text = runCount.ToString() + " / " + currentRunCount.ToString();
		uiLabelCurrentRunCount.text = text;
	}

	public void UpdateLevel() {
		uiLabelLevel.text = PlayerDataStore.instance.Level.ToString();
	}

	public void AddLog(string text) {
		logOutput.Enqueue(text);
		// Rebuilds the whole label from the queue each time, oldest line at the top.
		uiLabelLog.text = string.Join("\n", logOutput.ToArray());
	}

}
