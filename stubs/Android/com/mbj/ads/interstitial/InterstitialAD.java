// Stand-in for the MoboJoy ad SDK's interstitial ad: no ad network is here, so every load answers onNoAD.
package com.mbj.ads.interstitial;

public class InterstitialAD {
    public static final int ERROR_NO_NETWORK = 1;
    private final Object activity;
    private final int appId;
    private InterstitialADListener listener;

    public InterstitialAD(Object activity, int appId) {
        this.activity = activity;
        this.appId = appId;
    }

    public void setADListener(InterstitialADListener listener) {
        this.listener = listener;
    }

    public void loadAD() {
        listener.onNoAD(ERROR_NO_NETWORK);
    }

    public String toString() {
        return "InterstitialAD(app " + appId + ", " + activity + ")";
    }
}
