/*
 * Fills the gift popup with the player's collectable events. Refresh queries them and closes the
 * popup when none are left. Otherwise it rebuilds one item per event under the grid.
 */
using System.Collections;
using UnityEngine;

public class UIPopupGift : MonoBehaviour
{
    public GameObject GridRoot;
    public GameObject PrefabItem;

    public void Refresh()
    {
        StartCoroutine(RefreshCo());
    }

    private IEnumerator RefreshCo()
    {
        PlayerDataStore.PLAYEREVENT[] gifts = null;
        yield return PlayerDataStore.instance.QueryListEvent(value => { gifts = value; });
        // Null means the query failed, and the popup keeps its current items.
        if (gifts == null)
            yield break;

        // Nothing left to collect: the popup closes.
        if (gifts.Length == 0)
        {
            Close();
            yield break;
        }

        // Old items are removed first, so a refresh never duplicates them.
        NGUITools.DestroyChildren(GridRoot.transform);
        foreach (PlayerDataStore.PLAYEREVENT gift in gifts)
        {
            NGUITools.AddChild(GridRoot, PrefabItem).GetComponent<UIPopupGiftItem>().SetData(gift);
        }
        GridRoot.GetComponent<UIGrid>().Reposition();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
