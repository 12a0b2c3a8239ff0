/*
 * Shows a tournament room's name and formatted bet, and on EnterRoom asks PlayerDataStore to enter
 * that room; only on a true answer does it turn on PK mode, store the room's machine id and start
 * MainMenu's scene load. SetRoomSetting must run first, since EnterRoomCo reads the stored
 * setting.
 */
using System.Collections;
using UnityEngine;

// One tournament room row of the PK room list.
public class UIPopupPKRoomListItem : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelBet;

    private PlayerDataStore.PLAYERROOM _setting;

    public void SetRoomSetting(PlayerDataStore.PLAYERROOM setting)
    {
        _setting = setting;
        labelName.text = setting.name;
        labelBet.text = GeneralUtility.FormatNumber(setting.bet);
    }

    public void EnterRoom()
    {
        StartCoroutine(EnterRoomCo());
    }

    private IEnumerator EnterRoomCo()
    {
        bool ret = false;
        // ret stays false unless the callback sets it true, so a refused or unanswered query
        // leaves the mode and scene untouched.
        yield return PlayerDataStore.instance.QueryEnterRoom(_setting.id, value => { ret = value; });
        if (ret)
        {
            PlayerDataStore.instance.IsPKMode = true;
            PlayerDataStore.instance.CurretPlayMachineId = _setting.mId;
            // Machine ids start at 1, scene indexes at 0.
            MainMenu mainMenu = GameObject.Find("MainScript").GetComponent<MainMenu>();
            mainMenu.StartCoroutine(mainMenu.MyLoadSceneAsync(_setting.mId - 1));
        }
    }
}
