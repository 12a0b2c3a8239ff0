using UnityEngine;
using System.Collections;

/// <summary>
/// Six taps, each within 0.2 s of the previous one, hide the current LOGO child and show the next
/// one, cycling through all three.
/// </summary>
public class MermaidSeaEasterEgg : MonoBehaviour
{
    private int _tapCount;
    private int _nowIndex;

    private float _timer;

    private GameObject[] sisters = new GameObject[3];

    void Start()
    {
        // Needs children LOGO1 to LOGO3; if any is missing, only this component is destroyed and
        // the easter egg is off.
        for (int i = 0; i < sisters.Length; i++)
        {
            Transform sister = transform.Find("LOGO" + (i + 1));
            if (sister)
            {
                sisters[i] = sister.gameObject;
            }
            else
            {
                Destroy(this);
                break;
            }
        }
    }

    public void GentlemanTaps()
    {
        //　200ms內　6　下以上
        _timer = 0;
        if (_tapCount == 0) 
        {
            StartCoroutine(Timing());
        }
        _tapCount++;

        // Only the sixth tap swaps the logo; later taps in the same burst do nothing until the
        // count resets.
        if (_tapCount == 6)
        {
            sisters[_nowIndex].SetActive(false);
            // Cycles 0, 1, 2, 0 through the three logos.
            _nowIndex = (++_nowIndex) % sisters.Length;
            sisters[_nowIndex].SetActive(true);
        }
    }

    IEnumerator Timing()
    {
        while (_timer <= 0.2f)
        {
            _timer += Time.deltaTime;
            yield return null;
        }
        _tapCount = 0;
    }
}
