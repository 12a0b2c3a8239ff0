/*
 * Moves the background at a quarter of the icon scroll view's x, only while that x is negative.
 */
using UnityEngine;

public class LobbyBackgroundManager : MonoBehaviour
{
    const float _ratio = 0.25f;
    Transform _targetScrollView;
    Vector3 _tempVec = Vector3.zero;

    void Start()
    {
        _targetScrollView = GameObject.Find("GameIconScrollView").transform;
    }

    void Update()
    {
        if(_targetScrollView.position.x < 0f)
        {
            _tempVec.x = _targetScrollView.position.x * _ratio;
            // _tempVec keeps y and z at zero.
            transform.position = _tempVec;
        }
    }
}
