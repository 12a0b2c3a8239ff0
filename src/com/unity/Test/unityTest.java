// The project's own Java class bundled into the app; MyJarTest calls Add through the JNI bridge.
package com.unity.Test;

public class unityTest {
    public int Add(int a, int b) {
        return a + b;
    }
}
