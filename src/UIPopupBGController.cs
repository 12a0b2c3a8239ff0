using UnityEngine;

/// <summary>
/// UI popup bg controller.
/// </summary>
public class UIPopupBGController : MonoBehaviour
{
    #region Unity messages
    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
        UIPopupManager.ShowBG();
    }

    /// <summary>
    /// This function is called when the behaviour becomes disabled or inactive.
    /// </summary>
    void OnDisable()
    {
        UIPopupManager.HideBG();
    }

    void Awake()
    {
        // Awake runs before the first OnEnable, so the manager knows this popup before it asks to
        // show the backdrop.
        UIPopupManager.Register(gameObject);
    }
    #endregion
}
