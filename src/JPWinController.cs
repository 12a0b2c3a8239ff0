/*
 * Popup controller whose only behavior is Close, which deactivates its GameObject.
 */
using UnityEngine;

public class JPWinController : MonoBehaviour
{
    public JPWinController()
    {

    }
    
	// Use this for initialization
	void Start ()
    {
	
	}

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
