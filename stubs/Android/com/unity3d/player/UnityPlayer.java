// Stand-in for Unity's Android player class: only its static currentActivity, a plain object in place of the app's Activity.
package com.unity3d.player;

public class UnityPlayer {
    public static Object currentActivity = new Object() {
        public String toString() { return "UnityPlayerActivity (stand-in)"; }
    };
}
