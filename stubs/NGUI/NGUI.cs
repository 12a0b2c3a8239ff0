// Stand-in for the NGUI UI library: widgets keep their state; the host taps (OnClick), types (value) and drags (Drag).
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour { public string text = ""; public Color color = Color.white; }
public class UISprite : MonoBehaviour { public string spriteName; }
public class UITexture : MonoBehaviour { public Texture mainTexture; }
public class UIPlaySound : MonoBehaviour { public float volume = 1; }

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIInput : MonoBehaviour
{
    string v = "";
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public string value { get => v; set { if (v == value) return; v = value; EventDelegate.Execute(onChange); } }
}

public class UIToggle : MonoBehaviour
{
    bool v;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool value { get => v; set { if (v == value) return; v = value; EventDelegate.Execute(onChange); } }
    public void OnClick() => value = !value;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 1;
    public void Reposition() => Lay(transform, new Vector3(cellWidth, 0, 0));

    /// <summary>
    /// Places active children in one line in child order, unlike NGUI's UIGrid, which also uses
    /// cellHeight, maxPerLine and optional sorting.
    /// </summary>
    internal static void Lay(Transform t, Vector3 step)
    {
        int i = 0;
        foreach (Transform c in t) if (c.gameObject.activeSelf) c.localPosition = step * i++;
    }
}

// Rows a unit apart, downwards.
public class UITable : MonoBehaviour
{
    public void Reposition() => UIGrid.Lay(transform, new Vector3(0, -1, 0));
}

public class UIScrollView : MonoBehaviour
{
    Vector3 start;
    void Awake() => start = transform.localPosition;
    public void ResetPosition() => transform.localPosition = start;

    public void Drag(float dx)
    {
        transform.localPosition += new Vector3(dx, 0, 0);
        GetComponentInChildren<UICenterOnChild>()?.Recenter();
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public System.Action<GameObject> onCenter;

    void Start() => Recenter();

    // Moves the scroll view above so that the child nearest its parent's x sits exactly there.
    public void Recenter()
    {
        var view = transform;
        while (view.GetComponent<UIScrollView>() == null) view = view.parent;
        float x = view.parent == null ? 0 : view.parent.position.x;
        Transform best = null;
        foreach (Transform c in transform)
            if (c.gameObject.activeSelf && (best == null || Mathf.Abs(c.position.x - x) < Mathf.Abs(best.position.x - x))) best = c;
        if (best == null) return;
        // The view jumps in one step, where NGUI springs the panel to the centred child over
        // several frames.
        view.position += new Vector3(x - best.position.x, 0, 0);
        onCenter?.Invoke(best.gameObject);
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        return go;
    }

    public static void DestroyChildren(Transform t)
    {
        foreach (Transform c in t) Object.Destroy(c.gameObject);
    }

    // Colliders only route touches to widgets; here the host taps by calling OnClick.
    public static void AddWidgetCollider(GameObject go) { }
}

// Serializable so that an instantiated copy calls the copy of its target.
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();
    readonly Callback call;

    public EventDelegate(Callback call) => this.call = call;
    public EventDelegate(MonoBehaviour target, string methodName) => call = (Callback)System.Delegate.CreateDelegate(typeof(Callback), target, methodName);

    public static void Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        list.Add(new EventDelegate(call));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d.call();
    }
}
