/*
 * Scales one carousel icon and marks it locked or not. Init stores the scroll view, the index and
 * the rest offset posX, then starts SetLock, which waits for login and compares the game's opening
 * level with the player's level, adding a lock badge with a hint when too low. Update grows the
 * icon up to double size as the scroll view's x nears -posX.
 */
using UnityEngine;
using System.Collections;

public class GameIconScale : MonoBehaviour
{
    private Transform targetScrollView;
    private int _index;
    public int Index
    {
        get
        {
            return _index;
        }
    }

    private Vector3 minScale;
    private Vector3 maxScale;
    public bool IsLockedGame;
    private float posX;

    private GameObject _lock;
    private GameObject _lockHint;
    private UILabel _lockHintText;

    private float deltaX;

    public void Init(Transform scrollView, int index)
    {
        targetScrollView = scrollView;
        _index = index;
        posX = GameIconManager.ScrollOffset * _index;
        minScale = gameObject.transform.localScale;
        maxScale = minScale * 2.0f;
        StartCoroutine(SetLock());
    }

    private IEnumerator SetLock()
    {
        // Icons past the end of GameOpenLevel are locked at once, with no badge and no wait for
        // login.
        if (_index >= MainMenu.GameOpenLevel.Length)
        {
            IsLockedGame = true;
            yield break;
        }

        while(!MainMenu.IsLogin)
        {
            yield return null;
        }

        IsLockedGame = MainMenu.GameOpenLevel[_index] > PlayerDataStore.instance.Level;

        if (IsLockedGame)
        {
            _lock = NGUITools.AddChild(gameObject, GameIconManager.Instance.LockHintPrefab);
            _lock.transform.localPosition = new Vector3(0f, -90f, 0f);
            _lock.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            _lockHint = _lock.transform.Find("Hint").gameObject;
            _lockHintText = _lockHint.GetComponentInChildren<UILabel>();
            // NGUI color markup tints the level number yellow.
            _lockHintText.text = "Level [FFFF00]" + MainMenu.GameOpenLevel[_index] + "[-] Unlock";
        }
    }

    void Update()
    {
        // Example: index 2 gives posX 2.5; scroll x -2.0 gives deltaX 0.5, below 1.25, so t is 0.4
        // and the scale is 1.6 times minScale. Outside that band the scale stays as last set.
        deltaX = Mathf.Abs(targetScrollView.position.x + posX);
        if (deltaX < GameIconManager.ScrollOffset)
        {
            transform.localScale = Vector3.Lerp(maxScale, minScale, deltaX / GameIconManager.ScrollOffset);
        }
    }
}
