/*
 * Singleton that shows an error popup with a title, detail text and a confirm action. The instance
 * getter creates a container GameObject when none exists; AddComponent runs Awake before the
 * getter assigns _instance, so that Awake registers itself and finds the UIShowError under "Popup"
 * or else "Panel". A later component's Awake does nothing, leaving its popup unset.
 */
using UnityEngine;
using System;

public class GameResponseError : MonoBehaviour
{
    private static GameResponseError _instance;
    public static GameResponseError instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("RequestErrorContainer").AddComponent<GameResponseError>();
            }

            return _instance;
        }
    }

    UIShowError popupResponseError;

    private GameResponseError()
    {
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;

            if (GameObject.Find("Popup") != null)
            {
                popupResponseError = GameObject.Find("Popup").transform.Find("Popup_Show_Error").GetComponent<UIShowError>();
            }
            else if (GameObject.Find("Panel") != null)
            {
                popupResponseError = GameObject.Find("Panel").transform.Find("Popup_Show_Error_Game").GetComponent<UIShowError>();
            }
            else
            {
                Debug.LogError("GameObject popupResponseError not Found!");
            }
        }
    }

    /// <summary>
    /// process becomes the popup's confirm action.
    /// </summary>
    public void ShowMessage(string title, string detail, Action process)
    {
        popupResponseError.gameObject.SetActive(true);
        popupResponseError.title.text = title;
        popupResponseError.detail.text = detail;
        popupResponseError.ErrorConfirmDoing = process;
    }
}
