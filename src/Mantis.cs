/*
 * Boss that tracks a target horizontally, feeds the offset to the Animator, and attacks when
 * close, picking the second attack if the player is down. Hit counts down the remaining hits, then
 * disables the arms and head and plays the death animation.
 */
using Game;
using Moon.Core;
using UnityEngine;

public class Mantis : MonoBehaviour {
    public GameObject target;
    public Kill armL;
    public Kill armR;
    public GameObject head;
    public int hits = 3;
    private Animator animator;
    private float direction;
    private ActorInput2DHelper player;
    private TimeRangeVar attackTime;
    private bool isDeath = false;
    // Use this for initialization
    private void Start () {
        animator = GetComponent<Animator>();
        player = target.GetComponent<ActorInput2DHelper>();
        attackTime = new TimeRangeVar(0.0f, 1.0f, 2.0f);
	}
	
	// Update is called once per frame
	void Update () {
	    // The 0.8 offset shifts the point where the mantis counts as lined up. For example, target
	    // x 4.0 and mantis x 4.8 give a direction of 0.0, which falls inside the 0.2 attack
	    // window.
	    direction = target.transform.position.x - transform.position.x + 0.8f;
	    animator.SetFloat("Direction", direction);

	    if (attackTime.Started())
	    {
	        attackTime.Value();
            if (attackTime.Done()) attackTime.Stop();
	    }

	    if (Mathf.Abs(direction) < 0.2f && !attackTime.Started())
	    {
	        attackTime.Start();
	        if (player.IsDown())
	        {
                animator.SetTrigger("Attack2");
	        }
	        else
	        {
                animator.SetTrigger("Attack1");
	        }
	    }
	}

    public void Hit()
    {
        // With hits at 3, the first three calls play Hit and the fourth triggers death.
        if (hits > 0)
        {
            animator.SetTrigger("Hit");
            hits--;
        }
        else
        {
            armL.gameObject.SetActive(false);
            armR.gameObject.SetActive(false);
            head.SetActive(false);
            animator.SetTrigger("Die");
            isDeath = true;
        }
    }

    public bool IsDeath()
    {
        return isDeath;
    }
}
