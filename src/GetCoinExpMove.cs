/*
 * Plays a coin or EXP pickup effect: Start records the local position and hides the object. Once
 * enabled, when animator layer 0 reaches 99% of its state, the object tweens to a fixed world
 * point over half a second; CompleteMove then triggers the slot machine's EXP effect for the
 * object named "EXP_CB_01", restores the position and hides it again.
 */
using UnityEngine;

public class GetCoinExpMove : MonoBehaviour
{
    Animator animator;
    bool isPlaying;
    public Vector3 orignalPos;

    void OnAwake()
    {
        
    }

    void OnEnable()
    {
        isPlaying = true;
    }

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        gameObject.SetActive(false);
        orignalPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if(isPlaying && stateInfo.normalizedTime >= 0.99f)
        {
            // Clearing the flag starts the tween only once per enabling; OnEnable sets it again.
            isPlaying = false;
            Vector3 targetPos = new Vector3(-11.55f, 0, 7.11f);
            Holoville.HOTween.TweenParms moveTo = new Holoville.HOTween.TweenParms().Prop("position", targetPos).Ease(Holoville.HOTween.EaseType.EaseInCubic).OnComplete(CompleteMove);
            Holoville.HOTween.HOTween.To(transform, 0.5f, moveTo);            
        }
    }

    void CompleteMove()
    {
        if(name == "EXP_CB_01")
        {
            GameObject.Find("SlotMachine").GetComponent<SlotMain>().ShowExpGetFx();
        }

        transform.position = Vector3.zero;
        transform.localPosition = orignalPos;
        gameObject.SetActive(false);
    }
}
