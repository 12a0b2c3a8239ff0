using UnityEngine;

public class UIPopupPKRoomList : MonoBehaviour
{
    public UISprite Logo;

    public void SetLogo(int mId)
    {
        // One sprite per machine: "PK_Logo_1", "PK_Logo_2", ...
        Logo.spriteName = "PK_Logo_" + mId;
    }
}
