/*
 * Keeps a clock that moves forward from a set time by the real seconds elapsed. The shared
 * instance is found in the scene or created on a GameObject that persists across scene loads.
 */
using UnityEngine;

public class CDTimer : MonoBehaviour 
{
    private static CDTimer _instance;
    public long CurrentTime;
    private float baseTime;

    public CDTimer()
    {

    }

    public static bool isActive
    {
	get
	{
	    return (_instance != null);			
	}
    }

    public static CDTimer instance
    {
	get
	{				
	    if( _instance == null )
	    {
		_instance = FindObjectOfType(typeof(CDTimer)) as CDTimer;		
		if( _instance == null )
		{
		    GameObject t_go = new GameObject("cdTimer");
		    DontDestroyOnLoad( t_go );
		    _instance = t_go.AddComponent< CDTimer >();
		}
	    }
	    return _instance;
	}
    }	

    public void SetCurrentTime(long time)
    {
	CurrentTime = time;
	baseTime = Time.realtimeSinceStartup;
    }

    public long GetCurrentTime()
    {
	// Adds only whole elapsed seconds: set to 1000 at realtime 5.0, a read at 7.9 gives 1000 + 2 =
	// 1002.
	long time = CurrentTime + (long) (Time.realtimeSinceStartup - baseTime);		
	return time;
    }  
}
