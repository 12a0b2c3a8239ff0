/*
 * Shows one gift entry and collects it. SetData stores the event and fills the title, sender or
 * content, expiry and reward. Collect runs a coroutine that asks the data store to collect the
 * event and, on success, refreshes the gift popup and the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopupGiftItem : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelExpireTime;
    public UILabel labelRewardTitle;
    public UILabel labelReward;
    public UITexture Photo;
    public GameObject iconCredit;
    public GameObject iconGold;

    private PlayerDataStore.PLAYEREVENT _giftData;

    public void SetData(PlayerDataStore.PLAYEREVENT data)
    {
        _giftData = data;
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        labelTitle.text = _giftData.title;

        if (_giftData.groupId == 2)
        {
            // Drops the first and last characters of content and passes the rest to FBProcessor as
            // the id, so a seven-character content yields its middle five.
            var list = new List<char>(_giftData.content.ToCharArray());
            list.RemoveAt(0);
            list.RemoveAt(list.Count - 1);

            FBProcessor fbProcessor = new FBProcessor(new string(list.ToArray()),
                                                      delegate(string val) { labelRewardTitle.text = val; },
                                                      delegate(Texture val) { Photo.mainTexture = val; });

            fbProcessor.GetFBInfo();
        }
        else
        {
            labelRewardTitle.text = _giftData.content;
        }

        // Treats expireTime as seconds after the Unix epoch shifted by eight hours, so 3600
        // displays nine o'clock on the epoch day.
        labelExpireTime.text =
            new System.DateTime(1970, 1, 1, 0, 0, 0).AddHours(8).AddSeconds(_giftData.expireTime).ToString();

        // Gold is shown whenever it is positive; otherwise the credit amount is shown, even when
        // it is zero.
        if (_giftData.gold > 0)
        {
            labelReward.text = _giftData.gold.ToString();
            iconCredit.SetActive(false);
            iconGold.SetActive(true);
        }
        else
        {
            labelReward.text = _giftData.credit.ToString();
            iconCredit.SetActive(true);
            iconGold.SetActive(false);
        }
    }

    public void Collect()
    {
        StartCoroutine(CollectCo());
    }

    private IEnumerator CollectCo()
    {
        bool ret = false;

        yield return
            PlayerDataStore.instance.QueryCollectEvent(_giftData.id, value => { ret = value; });
        Debug.Log ("QueryCollectEvent Finish");

        // ret stays false unless the callback reports success, so a failed collect leaves both
        // screens unchanged.
        if (ret)
        {
            Debug.Log ("Call <UIPopupGift>().Refresh()");
            GameObject.Find("Popup_Menu_Gift").GetComponent<UIPopupGift>().Refresh();

            Debug.Log ("Call <MainMenu>().Refresh()");
            GameObject.Find("MainScript").GetComponent<MainMenu>().Refresh();
        }
    }
}
