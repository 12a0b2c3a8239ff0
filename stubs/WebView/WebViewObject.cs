// Stand-in for the unity-webview plugin: no browser; it keeps what it is told, and CallFromJS is a page's message.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> callback;
    public string Url { get; private set; }
    public bool Visible { get; private set; }
    public (int left, int top, int right, int bottom) Margins { get; private set; }
    public List<string> Scripts { get; } = new List<string>();

    public void Init(Action<string> cb, bool transparent) => callback = cb;

    public void SetMargins(int left, int top, int right, int bottom) => Margins = (left, top, right, bottom);
    public void LoadURL(string url) => Url = url;
    public void EvaluateJS(string js) => Scripts.Add(js);
    public void SetVisibility(bool visible) => Visible = visible;
    public void CallFromJS(string message) => callback(message);
}
