/*
 * Draws a laser line that ends where a forward raycast hits and calls Die on a player it hits.
 * Without a hit the end point falls back to z = 32.
 */
using UnityEngine;
using Game;

public class RobotLaser : MonoBehaviour
{
    private LineRenderer lr;
    private RaycastHit hit;
    private Vector3 target;
    private Vector3 originalTarget;
	// Use this for initialization
	void Start ()
	{
	    // OnEnable runs before Start, so both fetch the LineRenderer if needed.
	    if(lr == null) {
	        lr = GetComponent<LineRenderer>();
	    }
	    originalTarget.Set(0, 0, 32f);
	}
	
	void OnEnable ()
	{
	    if(lr == null) {
	        lr = GetComponent<LineRenderer>();
	    }
	    // Sets the length at once on enable so the beam does not show a stale length for a frame.
	    if(Physics.Raycast(transform.position, transform.forward, out hit)) {
	        if(hit.collider) {
	            // Only point 1 changes, with its z set to the hit distance.
	            target.Set(0f, 0f, hit.distance);
	            lr.SetPosition(1, target);
	        }
	    }
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Physics.Raycast(transform.position, transform.forward, out hit)) {
		    if(hit.collider) {
		        target.Set(0, 0, hit.distance);
		        lr.SetPosition(1, target);
		    }
		    else {
		        lr.SetPosition(1, originalTarget);
		    }
		    
		    // The hit object must carry an ActorInput2DHelper for the kill.
		    if(hit.collider.tag == "Player") {
		        hit.collider.GetComponent<ActorInput2DHelper>().Die();
		    }
		}
		else {
		    lr.SetPosition(1, originalTarget);
		}
	}
}
