using UnityEngine;

// Scrolls the texts one after another across a strip of the given width, centred on x = 0.
public class ScrollingTextManager : MonoBehaviour
{
    private static ScrollingTextManager _instance;
    public static ScrollingTextManager Instance
    {
        get { return _instance; }
    }

    public UILabel label;
    public string[] texts;
    public float speed = 100f;
    public float width = 1024f;
    public float charWidth = 20f;

    private int _index = -1;
    private bool _isScrolling;

    void Awake()
    {
        _instance = this;
    }

    public void StartScroll()
    {
        _index = -1;
        NextText();
        _isScrolling = true;
    }

    void Update()
    {
        if (!_isScrolling)
            return;
        Vector3 pos = label.transform.localPosition;
        pos.x -= speed * Time.deltaTime;
        label.transform.localPosition = pos;
        // The label's left edge is its x; once its last character is past the left side, the
        // next text comes in from the right.
        if (pos.x < -width / 2 - label.text.Length * charWidth)
            NextText();
    }

    void NextText()
    {
        _index = (_index + 1) % texts.Length;
        label.text = texts[_index];
        Vector3 pos = label.transform.localPosition;
        pos.x = width / 2;
        label.transform.localPosition = pos;
    }
}
