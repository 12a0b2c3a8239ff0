// Stand-in for the MoboJoy ad SDK's interstitial ad listener interface.
package com.mbj.ads.interstitial;

public interface InterstitialADListener {
    void onADReceive();
    void onNoAD(int errCode);
    void onADExposure();
    void onADClicked();
    void onADClosed();
}
