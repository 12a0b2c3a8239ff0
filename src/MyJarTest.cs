/*
 * Calls a Java test class's Add method with 1 and 2 and logs the object and the returned sum.
 */
using UnityEngine;

public class MyJarTest : MonoBehaviour {

	// Use this for initialization
    void Start()
    {
        AndroidJavaObject jo = new AndroidJavaObject("com.unity.Test.unityTest");
        int res = jo.Call<int>("Add", 1, 2);

        DebugMessage.AddLog("com.unity.Test.unityTest " + jo);
        DebugMessage.AddLog("1 + 2 = " + res);
    }
}
