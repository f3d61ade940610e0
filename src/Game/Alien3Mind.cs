/*
 * Runs an enemy that guards or chases, falls under its own gravity, rides platforms it lands on
 * and kills the player on contact. FixedUpdate pins z, snaps yaw in Grid-tagged states and resizes
 * both colliders from the Animator's Height parameter. Update picks a goal, feeds Direction to the
 * Animator, applies gravity and landing triggers, and moves the body with a platform recorded by
 * OnControllerColliderHit. Tapping the enemy asks the player's ActorInput2DHelper to shoot at it.
 * Kill starts an attack that kills the player half a second later unless this enemy's collider has
 * been disabled by then.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Events;
using Moon.Core;

namespace Game {
	public class Alien3Mind : MonoBehaviour {
		Animator animator;
		CharacterController controller;
		
		public GameObject target;
		ActorInput2DHelper player;
		
		float direction = 0;
		float targetDirection = 0;
		float level = 0;

		int directionID;
		int rotationID;
		int groundID;
		int landID;
		int fallID;
		int jumpTallID;
		int jumpShortID;
		
		float z;

		Vector3 position;
		Quaternion rotation;
		
		float gravity = 9.8f;
		Vector3 vel = Vector3.zero;
		
		Vector3 center = Vector3.zero;

		int gridID;
		int freeID;
		int blockID;
		float vSpeed;
		
		int heightID;
		float height;
		float heightCenter;
		Ray heightRay;
		RaycastHit heightHit;
		float fallDistance;
		
		Transform activePlatform;
		Vector3 activeLocalPlatformPoint;
		Vector3 activeGlobalPlatformPoint;
		Vector3 lastPlatformVelocity;
		CapsuleCollider capsule;
		
		public ParticleSystem particles;
		public GameObject sensor;
		
		public GameObject guardPosition;
		public GameObject path;
		
		public bool guard = false;
		
		void Start () {
			
			GetComponent<TapGesture>().StateChanged += Tap;
			
			position = Vector3.zero;
			
			animator = GetComponent<Animator>();
			controller = GetComponent<CharacterController>();
			
			z = transform.position.z;
			
			gridID = Animator.StringToHash("Grid");
			freeID = Animator.StringToHash("Free");
			heightID = Animator.StringToHash("Height");
			
			directionID = Animator.StringToHash("Direction");
			rotationID = Animator.StringToHash("Rotation");
			blockID = Animator.StringToHash("Block");
			groundID = Animator.StringToHash("GroundDistance");
			landID = Animator.StringToHash("Land");
			fallID = Animator.StringToHash("Fall");
			jumpShortID = Animator.StringToHash("JumpShort");
			jumpTallID = Animator.StringToHash("JumpTall");
			
			// The goal starts 0.1 to the right of the spawn x, so Direction starts slightly
			// positive.
			targetDirection = transform.position.x + 0.1f;
			
			height = controller.height;
			heightCenter = controller.center.y;
			
			heightRay = new Ray(transform.position, Vector3.down);
			
			capsule = GetComponent<CapsuleCollider>();
			
			player = target.GetComponent("ActorInput2DHelper") as ActorInput2DHelper;
			
			particles.enableEmission = false;
			particles.Stop();
			
			// With no guard post, the enemy chases from the start.
			if (guardPosition == null) {
				guard = true;
			}
		}
		
		void FixedUpdate () {
			// Root motion is off while position and rotation are written directly, then turned
			// back on.
			animator.applyRootMotion = false;
			
			// z is held at the value set by Start or AlignZ.
			position = transform.position;
			position.z = z;
			transform.position = position;
			
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash == gridID) {
				// In Grid-tagged states the yaw snaps to 90 or 270, depending on which half it is
				// in.
				if (transform.rotation.eulerAngles.y < 180) {
					rotation = Quaternion.Euler(0f, 90f, 0f);
				}
				else {
					rotation = Quaternion.Euler(0f, 270f, 0f);							
				}
				
				transform.rotation = rotation;
			}
			
			animator.applyRootMotion = true;
			
			controller.height = animator.GetFloat(heightID);
			
			// The center drops by half the height lost, so the capsule's base stays in place.
			// Example: height 2, center 1, Height parameter 1.2: center 1 - 0.4 = 0.6, base 0.6 -
			// 0.6 = 0, as before. The x and z of the center stay at zero.
			center.y = heightCenter - ((height - controller.height) * 0.5f);
			controller.center = center;
			
			if (capsule) {			
				capsule.height = controller.height;
				capsule.center = controller.center;
			}
		}
		
		void Update() {
			// Coming within one unit of the player starts an attack.
			if (Vector3.Distance(transform.position, target.transform.position) < 1) {
				Kill();
			}
			
			if (attacking) {
				// attacking clears once the base layer is back in Idle, which allows another Kill.
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle")) {
					attacking = false;
				}
			}
			
			if (particles.IsAlive() == false) {
				particles.Stop();
			}
			
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
				// Until guard is set, the goal changes only once the player comes within one unit
				// of the guard post; the enemy then heads for path. Reaching path, or having no
				// path, switches it to chasing the player.
				if (!guard) {
					if (guardPosition != null) {
						if (Vector3.Distance(guardPosition.transform.position, target.transform.position) < 1) {
							if (path != null) {
								if (Vector3.Distance(transform.position, path.transform.position) > 1) {
									SetTarget(path.transform.position);
								}
							}
							else {
								guard = true;
							}
						}
						
						if (path != null && Vector3.Distance(transform.position, path.transform.position) < 1) {
							guard = true;
						}
					}
				}
				else {
					SetTarget(target.transform.position);
				}
				
				UpdateDirection();
			}
			
			// Gravity acts only outside Free-tagged states and while airborne: vSpeed drops by 9.8
			// per second, and only the vertical part moves.
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != freeID && controller.isGrounded == false) {

					vSpeed -= gravity * Time.deltaTime;
					
					vel.y = vSpeed;
					
					controller.Move (vel * Time.deltaTime);
					
					if (controller.isGrounded == false) {
						heightRay.origin = transform.position;
						
						// A downward ray of up to 10 units feeds GroundDistance. fallDistance
						// holds the largest gap seen, and Fall fires each time that gap grows
						// while above 1.
						if (Physics.Raycast(heightRay, out heightHit, 10)) {
							animator.SetFloat(groundID, heightHit.distance);
							
							if (heightHit.distance > fallDistance) {
								fallDistance = heightHit.distance;
								
								if (fallDistance > 1) {
									animator.SetTrigger(fallID);
								}
							}
						}
					}
			}
			else if (controller.isGrounded && fallDistance > 0) {
				// Touching down after any fall clears GroundDistance and fires Land; both paths
				// reset fall tracking and vertical speed.
				animator.SetFloat(groundID, 0);
				
				if (fallDistance > 1) {
					animator.SetTrigger(landID);
				}
				else {
					animator.SetTrigger(landID);
				}
				
				fallDistance = 0;
				vSpeed = 0;
			}
			else {
				fallDistance = 0;
				vSpeed = 0;
			}

			if (activePlatform != null) {
				// The body moves by however far its recorded platform point has moved since the
				// hit; activePlatform is then cleared, so only a fresh hit keeps the ride going.
				var platformMoveDelta = activePlatform.TransformPoint(activeLocalPlatformPoint) - activeGlobalPlatformPoint;
				
				if (platformMoveDelta != Vector3.zero) {
					controller.Move(platformMoveDelta);
				}
			}
			
			activePlatform = null;
		}
		
		private void Tap(object sender, GestureStateChangeEventArgs args)
		{
			if (args.State == Gesture.GestureState.Recognized)
            {
				// The player shoots at this enemy's position.
				player.Shot(controller.transform.position);
			}
		}
		
		void OnControllerColliderHit(ControllerColliderHit hit) {
			if (hit.collider.tag == "Wall") {
				// A wall sets the goal at the current x, so Direction falls to zero.
				targetDirection = transform.position.x;
			}
			else if (hit.collider.tag == "Platform") {
                // Only a near-vertical platform face, with normal x beyond 0.9, can start a jump.
                if (Mathf.Abs(hit.normal.x) > .9f) {				
					Climb();
				}
			}
			else if (hit.collider.tag == "PlatformTall") {
                if (Mathf.Abs(hit.normal.x) > .9f) {					
					ClimbPlatformTall();
				}
							
			}
			
        	// A hit while moving down onto an upward-facing surface (normal y above 0.5) marks
        	// that surface as the platform being stood on.
        	if (hit.moveDirection.y < -.9) {
				if (hit.normal.y > 0.5f) {
            		activePlatform = hit.collider.transform;
				}
        	}
        	
        	// compute local point in case the object moves away
			if (activePlatform != null) {
        	    activeGlobalPlatformPoint = transform.position;
        	    activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
			}
		}
		
		public void AlignZ(float newZ) {
			z = newZ;
		}
		
		public void Die() {
			// Moving 1.5 in z and disabling the collider take the body out of play; PlayerDie
			// checks the collider and cancels a pending kill.
			AlignZ(z + 1.5f);
			
			collider.enabled = false;
			
			animator.SetTrigger("Die");
			
			isDead = true;
		}
		
		private bool isDead = false;
		
		public bool IsDead() {
			return isDead;
		}
		
		private bool attacking;
		
		void Kill() {
			// Only one attack runs at a time, and none starts on a dead player.
			if (!attacking && !player.IsDead()) {
				attacking = true;
				
				animator.SetTrigger("Attack");
			
				Invoke("PlayerDie", 0.5f);
			}
		}
		
		void PlayerDie() {
			// A disabled collider, as after Die, means the player survives.
			if (collider.enabled) {
				player.Die ();
				AlignZ(z + 1.5f);
			}
		}
		
		public void Spit() {
			particles.enableEmission = true;
			particles.time = 0;
			particles.Play();
		}
		
		public void SetTarget(Vector3 iTarget) {
			// Ignored in Block-tagged states; SetTargetBlocked always applies and refreshes
			// Direction.
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
				targetDirection = iTarget.x;
				level = iTarget.y;
			}
		}
		
		public void SetTargetBlocked(Vector3 iTarget) {
			targetDirection = iTarget.x;
			level = iTarget.y;
			
			UpdateDirection();
		}
		
		
		private void UpdateDirection() {
			direction = targetDirection - transform.position.x;
			
			animator.SetFloat(rotationID, transform.eulerAngles.y);
			
			animator.SetFloat(directionID, direction);
		}
		
		Collider[] collide;
		
		public void Climb() {
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != freeID) {
					// JumpShort fires on the first Platform-tagged collider within 0.25 of the
					// sensor, outside Free-tagged states.
					collide = Physics.OverlapSphere(sensor.transform.position, 0.25f);
					
					for (int i = 0; i < collide.Length; i++) {
						if (collide[i].tag == "Platform") {
							animator.SetTrigger(jumpShortID);
							break;
							
						}
					}
			}
		}
		
		public void ClimbTall() {
			// Needs a goal more than 2 above the current y.
			if (level > transform.position.y + 2) {
				if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
					animator.SetTrigger(jumpTallID);
				}
			}
		}
		
		public void ClimbPlatformTall() {
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != freeID) {
					collide = Physics.OverlapSphere(sensor.transform.position, 0.25f);
					
					for (int i = 0; i < collide.Length; i++) {
						if (collide[i].tag == "PlatformTall") {
							animator.SetTrigger(jumpTallID);
							break;
							
						}
					}
			}
		}
		
		public int GetIntention() {
			// Returns the sign of the goal's x offset: -1 for left, 1 for right, 0 at the goal.
			if (targetDirection < transform.position.x) {
				return -1;				
			}
			if (targetDirection > transform.position.x) {
				return 1;
			}
			return 0;
		}
	}
}
