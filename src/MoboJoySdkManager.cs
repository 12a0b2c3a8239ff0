/*
 * On Android only, creates a Java interstitial ad object from the current Unity activity and
 * AD_APP_ID. It registers a C# proxy as its listener and requests an ad. Each listener callback
 * only writes a log line.
 */
using UnityEngine;

public class MoboJoySdkManager : MonoBehaviour
{
    private const int AD_APP_ID = 0;

    private AndroidJavaObject _ajoInterstitialAD;

    void Start()
    {
        // The Java bridge classes only work on an Android device, so other platforms do nothing.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        DebugMessage.AddLog("MoboJoySdkManager Start");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Reads the running Android activity from the Unity player class, which the ad object
        // takes as its first argument.
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        _ajoInterstitialAD = new AndroidJavaObject("com.mbj.ads.interstitial.InterstitialAD", new object[2] { jo, AD_APP_ID });
        if (_ajoInterstitialAD == null)
        {
            DebugMessage.AddLog("MoboJoySdkManager fuck!");
        }
        else
        {
            AJPInterstitialADListener ajpInterstitialADListener = new AJPInterstitialADListener();
            _ajoInterstitialAD.Call("setADListener", ajpInterstitialADListener);

            // An exception from loadAD is logged and swallowed, so Start still finishes.
            try
            {
                DebugMessage.AddLog("try loadAD!");
                _ajoInterstitialAD.Call("loadAD");
            }
            catch (System.Exception e)
            {
                DebugMessage.AddLog("Fuck! System.Exception: " + e.ToString());
            }
            DebugMessage.AddLog("_ajoInterstitialAD: " + _ajoInterstitialAD);
            DebugMessage.AddLog("ajpInterstitialADListener: " + ajpInterstitialADListener);
        }
    }

    /// <summary>
    /// Java calls on the listener interface are routed to the public C# methods whose names match,
    /// so these names must match the Java interface methods exactly.
    /// </summary>
    class AJPInterstitialADListener : AndroidJavaProxy
    {
        public AJPInterstitialADListener() : base(new AndroidJavaClass("com.mbj.ads.interstitial.InterstitialADListener"))
        {
            DebugMessage.AddLog("===AJPInterstitialADListener===");
        }

        public void onADReceive()
        {
            DebugMessage.AddLog("===onADReceive===");
        }

        public void onNoAD(int errCode)
        {
            DebugMessage.AddLog("===onNoAD===");
        }

        public void onADExposure()
        {
            DebugMessage.AddLog("===onADExposure===");
        }

        public void onADClicked()
        {
            DebugMessage.AddLog("===onADClicked===");
        }

        public void onADClosed()
        {
            DebugMessage.AddLog("===onADClosed===");
        }
    }
}
