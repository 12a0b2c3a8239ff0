/*
 * Shows the page at Url in a web view while the popup is active. OnEnable creates a new
 * WebViewObject, centres it with side margins, loads Url and makes it visible. Any message sent
 * back from the page closes the popup through OnClose. OnDisable destroys the view whenever the
 * popup goes inactive.
 */
using UnityEngine;

public class UIPopupAnnouncement : MonoBehaviour {
    public string Url;
    public WebViewObject webViewObject;
    public GameObject webObj;
    // Use this for initialization
    void Start () {
	
	}

    void OnEnable()
    {
        // A fresh web view is created each time the popup is enabled, and OnDisable destroys it.
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        // The callback ignores the message text, so any message from the page closes the popup.
        webViewObject.Init(
            (msg) =>
            {
                OnClose();
            }, false);
        int width = Screen.width;
        int height = Screen.height;
        // Example: a 1280-pixel-wide screen gives margins of 128 on each side, leaving 1024. A
        // screen narrower than 1024 gives a negative value, which is clamped to 0 so the view uses
        // the full width.
        int margin = (Screen.width - 1024) / 2;
        margin = margin < 0 ? 0 : margin;
        webViewObject.SetMargins(margin, 5, margin, 5);
        webViewObject.LoadURL(Url);
        // On platforms other than Android, a page-load script defines window.Unity.call. It passes
        // a message by briefly adding an iframe whose src is "unity:" followed by the message.
        if (Application.platform != RuntimePlatform.Android)
        { 
            webViewObject.EvaluateJS(
                        "window.addEventListener('load', function() {" +
                        "\twindow.Unity = {" +
                        "\t\tcall:function(msg) {" +
                        "\t\t\tvar iframe = document.createElement('IFRAME');" +
                        "\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
                        "\t\t\tdocument.documentElement.appendChild(iframe);" +
                        "\t\t\tiframe.parentNode.removeChild(iframe);" +
                        "\t\t\tiframe = null;" +
                        "\t\t}" +
                        "\t}" +
                        "}, false);");
        }

        webViewObject.SetVisibility(true);
    }

    void OnDisable()
    {
        // However the popup is disabled, its web view goes with it.
        if (webViewObject != null)
            Destroy(webViewObject.gameObject);
    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Deactivating the popup in the last step also runs OnDisable.
    /// </summary>
    void OnClose()
    {
        webViewObject.SetVisibility(false);
        Destroy(webViewObject.gameObject);
        gameObject.SetActive(false);
        Debug.Log("Close Announcement!");
    }
}
