/*
 * Fills one daily-bonus tile: SetData writes the day caption, the formatted prize and the currency
 * icon, and SetEnable later restyles the tile as the one that can be collected.
 */
using UnityEngine;

public class UIPopupDailyBonusItem : MonoBehaviour
{
    public UILabel LabelDay;
    public UILabel LabelValuePrize;
    public GameObject IconCredit;
    public GameObject IconGold;
    
    // Use this for initialization
    private void Start()
    {
    }
	
    // Update is called once per frame
    private void Update()
    {
    }

    public void SetData(int day, bool isGold, long prize)
    {
        LabelDay.text = "DAY " + day;
        LabelValuePrize.text = GeneralUtility.FormatNumber(prize);

        IconGold.SetActive(isGold);
        // The gold and credit icons are always set opposite to each other, so exactly one of them
        // shows.
        IconCredit.SetActive(! isGold);
    }

    public void SetEnable()
    {
        gameObject.GetComponent<UISprite>().spriteName = "Lobby_DialyReward_ICON_Day";

        UILabel label = transform.FindChild("Text").GetComponent<UILabel>();
        label.text = "Collect";
        label.color = new Color(1.0f, 1.0f, 0.25f);
    }
}
