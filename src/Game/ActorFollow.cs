/*
 * Makes an actor walk after a target by feeding goal points to its ActorInput2DHelper. Each frame
 * it measures how far the actor moved in x. It tries to catch up when that step exceeds 0.5, or
 * when three seconds have passed since the last forced try. A wall ahead makes it idle instead.
 */
using UnityEngine;
using Moon.Core;

namespace Game {
	public class ActorFollow : MonoBehaviour {
		
		public GameObject target;
		public float followDistance = 4.0f;
		public float space = 1.0f;
		
		private float distance;
		private float lastPosition;
		
		private bool moving = true;
		
		private Vector3 targetPosition = Vector3.zero;
		
		private ActorInput2DHelper actorHelper;

		int accumulate;
		
		void Start () {
			actorHelper = GetComponent("ActorInput2DHelper") as ActorInput2DHelper;
			
			lastPosition = transform.position.x;
		}
		
		private float timeToWait = 3f;
		private float lastUpdate = 0f;
		
		void Update () {
			if (target != null && GameManager.Instance.IsInputAllowed()) {
				
				// While accumulate is zero, distance restarts from this frame's x step alone.
				if (accumulate == 0) {
					distance = 0;
				}
				else {
					accumulate = (accumulate + 1) % 5;
				}
				
				distance += Mathf.Abs(transform.position.x - lastPosition);
				lastPosition = transform.position.x;
				
				if (distance > 0.5f) {
					moving = true;
				}
				else {
					moving = false;
				}
				
				if (timeToWait < Time.time - lastUpdate) {
					moving = true;
					lastUpdate = Time.time;
				}
				
				if (moving) {
					if (!actorHelper.SomethingAhead(target.transform.position - transform.position)) {
					
						// The goal stops space short of the target, on the actor's side. Example:
						// target x 10, actor x 4, followDistance 4: the gap of 6 is over 4, so the
						// goal x is 10 - 1 = 9.
						if (Mathf.Abs(target.transform.position.x - transform.position.x) > followDistance) {
							targetPosition = target.transform.position;
							
							if (targetPosition.x - transform.position.x > 0) {
								targetPosition.x -= space;
								actorHelper.SetTarget (targetPosition);
							}
							else {
								targetPosition.x += space;
								actorHelper.SetTarget (targetPosition);
							}
						}
				
					}
					else {
						actorHelper.SetIdle();
					}
				}
			}
		}
	}
}
