/*
 * A trigger on a child of a climbing character: entering a ClimbLeft or ClimbRight trigger makes
 * the parent climb, but only when its intention points the matching way.
 */
using UnityEngine;
using Game;

public class ClimbDetector : MonoBehaviour {

	private ActorInput2DHelper actor;
	private Alien3Mind alien;

	// Use this for initialization
	void Start () 
	{
		// Uses the parent's ActorInput2DHelper if it has one, otherwise its Alien3Mind.
		actor = transform.parent.GetComponent<ActorInput2DHelper>();
		if(actor == null)
		{
			alien = transform.parent.GetComponent<Alien3Mind>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(actor != null)
		{
			// ClimbRight needs a negative intention and ClimbLeft a positive one; other tags or a
			// zero intention do nothing.
			if(collider.tag=="ClimbRight" && actor.GetIntention() < 0)
			{
				actor.ClimbTall();
			}
			else if(collider.tag == "ClimbLeft" && actor.GetIntention() > 0)
			{
				actor.ClimbTall();
			}
		}
		else
		{
			if(collider.tag=="ClimbRight" && alien.GetIntention() < 0)
			{
				alien.ClimbTall();
			}
			else if(collider.tag == "ClimbLeft" && alien.GetIntention() > 0)
			{
				alien.ClimbTall();
			}
		}
	}
}
