/*
 * Holds a Facebook user's ID, name and photo; IsGetData is true once both name and photo are set.
 */
using UnityEngine;

public class FBInfo {

    public string ID;
    public string Name;
    public Texture Photo;

    public FBInfo( string facebookID ){
	ID = facebookID;	
    }

    public bool IsGetData
    {
	get{
	    return (Name != null && Photo != null);
	}
    }

}
