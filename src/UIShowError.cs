/*
 * Confirm hides this object, then runs ErrorConfirmDoing if one is set.
 */
using UnityEngine;

public class UIShowError : MonoBehaviour
{
    public UILabel title;
    public UILabel detail;
    public System.Action ErrorConfirmDoing;

    public void Confirm()
    {
        gameObject.SetActive(false);
        if (ErrorConfirmDoing != null)
        {
            ErrorConfirmDoing();
        }
    }
}
