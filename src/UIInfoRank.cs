/*
 * Fills a ten-row rival ranking. Awake finds the row objects and their nickname, score and photo
 * widgets by child name, and keeps row 0's starting photo as the default. UpdateInfo starts a
 * coroutine that waits for PlayerDataStore.QueryGetRoomRival and then shows one row per rival, up
 * to ten, hiding the rest. When Facebook is logged in, the player's own row and friends' rows get
 * their name and photo later from FBProcessor callbacks. Other rows use the stored nickname and
 * the default photo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIInfoRank : MonoBehaviour
{

    public GameObject[] RankInfo;
    public UILabel[] Nickname;
    public UILabel[] Score;
    public UITexture[] Photo;
    private Texture _DefaltPhoto;

    void Awake()
    {
        // These arrays are rebuilt here, so anything assigned to the public arrays in the
        // inspector is replaced.
        RankInfo = new GameObject[10 ];
        Nickname = new  UILabel[ 10 ];
        Score = new  UILabel[ 10 ];
        Photo = new UITexture[10];

        for (int i = 0; i < 10; ++i)
        {
            // The "00" format pads the number: i = 0 gives "PK_Player_01" and i = 9 gives
            // "PK_Player_10".
            string RankInfoName = "PK_Player_" + ( i+1).ToString( "00" );
            // If a named child is missing, Find returns null and the following member access
            // throws, stopping Awake.
            RankInfo[i] = transform.Find(RankInfoName).gameObject;
            Nickname[i] = RankInfo[i].transform.Find("Label_Nickname").GetComponent<UILabel>();
            Score[i] = RankInfo[i].transform.Find("Label_Score").GetComponent<UILabel>();
            Photo[i] = RankInfo[i].transform.Find("ProPic").GetComponent<UITexture>();
        }

        // Captured before any update changes row photos, so later updates can restore the original
        // picture.
        _DefaltPhoto = Photo[ 0 ].mainTexture;
    }

    public void UpdateInfo()
    {
        StartCoroutine(UpdateInfoCo());
    }

    IEnumerator UpdateInfoCo()
    {
        PlayerDataStore.RIVAL[] rivals = null;
        yield return PlayerDataStore.instance.QueryGetRoomRival(_value =>
        {
            rivals = _value;
        });

        // A null result leaves every row exactly as it was.
        if (rivals != null)
        {
            for (int i = 0; i < 10; ++i)
            {
                // Copy for the lambdas below: a for-loop variable is shared across iterations, so
                // callbacks that run after the loop would otherwise all see i = 10.
                int index = i;
                if (i < rivals.Length)
                {
                    RankInfo[i].SetActive(true);
                    if (FBManager.IsFBLogedIn)
                    {
                        // The player's own row is found by comparing the rival id with PlayerId.
                        if (rivals[i].id == PlayerDataStore.instance.PlayerId)
                        {
                            Debug.Log("IsMyself " + rivals[i].scopedId);
                            var fbData = new FBProcessor(
                                PlayerDataStore.instance.facebookID,
                                ( value ) => {
                                    // The name is wrapped in an NGUI colour tag so the player's
                                    // row stands out.
                                    Nickname[ index ].text = "[FFD83C]" + value + "[-]";
                                },
                                ( value ) => {
                                    Photo[ index ].mainTexture = value;
                                }
                            );
                            fbData.GetFBInfo();
                        }
                        else if (FBManager.IsMyFriend(rivals[i].scopedId))
                        {
                            Debug.Log("IsMyFriend " + rivals[i].scopedId);
                            var fbData = new FBProcessor(
                                rivals[i].scopedId,
                                 (value) =>
                                {
                                    Nickname[index].text = value;
                                },
                                 (value) =>
                                {
                                    Photo[index].mainTexture = value;
                                }
                            );
                            fbData.GetFBInfo();
                        }
                        else
                        {
                            Debug.Log("IsNotMyFriend " + rivals[i].scopedId);
                            Nickname[i].text = rivals[i].nickName;
                            Photo[i].mainTexture = _DefaltPhoto;
                        }
                    }
                    else
                    {
                        // Without Facebook no per-user photos are loaded, so every row uses the
                        // default picture.
                        if (rivals[i].id == PlayerDataStore.instance.PlayerId)
                        {
                            Nickname[i].text = "[FFD83C]You[-]";
                            Photo[i].mainTexture = _DefaltPhoto;
                        }
                        else
                        {
                            Nickname[i].text = rivals[i].nickName;
                            Photo[i].mainTexture = _DefaltPhoto;
                        }
                    }

                    // The score is set right away in every branch, before any Facebook callback
                    // has filled in the name.
                    Score[i].text = rivals[i].score.ToString();
                }
                else {
                    // Rows past the list are hidden; with seven rivals, rows 7 to 9 are inactive.
                    RankInfo[i].SetActive(false);
                }
            }
        }
    }
}
