using UnityEngine;
using System.Collections.Generic;

// On the parent of the popups; BG is the shared backdrop, a sibling of the popups.
public class UIPopupManager : MonoBehaviour
{
    public GameObject BG;

    private static GameObject _bg;
    private static List<GameObject> _popups = new List<GameObject>();

    void Awake()
    {
        _bg = BG;
        HideBG();
    }

    public static void Register(GameObject popup)
    {
        _popups.Add(popup);
    }

    public static void ShowBG()
    {
        _bg.SetActive(true);
    }

    public static void HideBG()
    {
        // OnDisable runs once the popup is already inactive, so only the others are counted.
        _popups.RemoveAll(p => p == null);
        _bg.SetActive(_popups.Exists(p => p.activeInHierarchy));
    }
}
