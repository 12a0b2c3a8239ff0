/*
 * Drives the lobby's game-icon carousel: Awake registers this as the instance, counts child icons
 * and gets the UICenterOnChild, and Start gives each child a GameIconScale with its index. When an
 * icon is centered, GameIndex becomes its index plus one and PlayBtn shows only for unlocked
 * games; centering is ignored while MainMenu is in resume free spin mode.
 */
using UnityEngine;

public class GameIconManager : MonoBehaviour
{
    private static GameIconManager _instance = null;
    public static GameIconManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public const float ScrollOffset = 1.25f;
    public GameObject PlayBtn;
    public int GameIconCount;
    public int GameIndex;

    private UICenterOnChild uiCenterOnChild;
    private int playerLevel;
    private static GameIconScale _nowIcon;

    public GameObject LockHintPrefab;

    void Awake()
    {
        _instance = this;
        GameIconCount = gameObject.transform.childCount;
        uiCenterOnChild = gameObject.GetComponent<UICenterOnChild>();
    }

    void Start()
    {
        MainMenu mainMenu = GameObject.Find("MainScript").GetComponent<MainMenu>();
        GameIconScale gis;
        for (int i = 0; i < GameIconCount; i++)
        {
            gis = transform.GetChild(i).gameObject.AddComponent<GameIconScale>();
            gis.Init(transform.parent, i);
        }

        uiCenterOnChild.onCenter = (GameObject val) =>
        {
            if (mainMenu.IsResumeFreeSpinMode)
                return;
            _nowIcon = val.GetComponent<GameIconScale>();
            // GameIndex is 1-based: the third child, index 2, gives 3.
            GameIndex = _nowIcon.Index + 1;
            PlayBtn.SetActive(!_nowIcon.IsLockedGame);
        };
    }
}
