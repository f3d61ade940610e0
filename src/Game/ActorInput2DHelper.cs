/*
 * Drives a character's Animator from a horizontal goal: target holds the goal x and level holds
 * the goal y. UpdateDirection writes target minus the current x into the Direction parameter and
 * the yaw into Rotation. While the current base state is tagged Block, Update and SetTarget leave
 * the goal alone, but SetTargetBlocked always applies it. Other callers use this component for
 * crouching, rolling, climbing, shooting and dying, and most climb and fall triggers act only for
 * one specifically named object. After Die, Update schedules a reload of the current scene six
 * seconds later.
 */
using UnityEngine;

namespace Game {
	public class ActorInput2DHelper : MonoBehaviour {
		Animator animator;
		CharacterController controller;
		
		Vector3 targetPosition = Vector3.zero;
		
		float direction = 0;
		float directionDown = 0;
		float target = 0;
		float level = 0;
		
		bool down = false;
		
		int directionID;
		int rotationID;
		int blockID;
		int downID;
		int runID;
		int rollID;
		int climbUpID;
		int climbTallID;
		int freeID;
		int fallID;
		int landTallID;
		int landID;
		int dieID;
		int groundID;
		int shotTopID;
		int shotFrontID;
		int shotBotID;
		
		RaycastHit[] hit;
		Collider[] collide;
		
		float originalHeight;
		
		public bool useGun;

		void Start() {
			direction = transform.position.x;
			// The goal starts 0.1 to the right, so the first Direction is slightly positive; for
			// example, x 2 gives target 2.1.
			target = transform.position.x + 0.1f;
			level = transform.position.y;
			
			directionID = Animator.StringToHash("Direction");
			rotationID = Animator.StringToHash("Rotation");
			blockID = Animator.StringToHash("Block");
			downID = Animator.StringToHash("Down");
			runID = Animator.StringToHash("Run");
			rollID = Animator.StringToHash("Roll");
			climbUpID = Animator.StringToHash("ClimbUp");
			climbTallID = Animator.StringToHash("ClimbTall");
			freeID = Animator.StringToHash("Free");
			fallID = Animator.StringToHash("Fall");
			landTallID = Animator.StringToHash("LandTall");
			landID = Animator.StringToHash("Land");
			dieID = Animator.StringToHash("Die");
			groundID = Animator.StringToHash("GroundDistance");
			shotTopID = Animator.StringToHash("ShotTop");
			shotFrontID = Animator.StringToHash("ShotFront");
			shotBotID = Animator.StringToHash("ShotBot");
			
			animator = (Animator)GetComponent ("Animator");
			controller = (CharacterController)GetComponent("CharacterController");
			
			// Kept from Start; Up and SomethingAhead cast over this standing height.
			originalHeight = controller.height;
			
			// Layer 1 is switched fully on or off by useGun, only for that named object and only
			// if the Animator has a second layer.
			if (name == "JackBarnett" && animator.layerCount > 1) {
				if (useGun) {
					animator.SetLayerWeight(1, 1.0f);
				}
				else {
					animator.SetLayerWeight(1, 0.0f);
				}
			}
		}
		
		private bool allowUp = true;
		
		void RestartLevel() {
			Application.LoadLevel(Application.loadedLevelName);
		}
		
		private bool died = false;
		
		void Update() {
			// IsInvoking keeps a single pending reload instead of queuing one each frame.
			if (died && !IsInvoking("RestartLevel")) {
				Invoke("RestartLevel", 6f);
			}
			
			if (shotting) {
				// shotting clears once the base layer has left all three shot states, so Shot
				// accepts a new enemy.
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ShotTop") == false &&
					animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ShotFront") == false &&
						animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.ShotBot") == false) {
					shotting = false;
				}
			}
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
				UpdateDirection();
			}
			
			if (name == "JackBarnett") {
				// Clearing ClimbTall in Idle stops a trigger left over from an earlier call from
				// firing later.
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle")) {
					animator.ResetTrigger(climbTallID);
				}
			}
		}
		
		public void SetTarget(Vector3 iTarget) {
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
				target = iTarget.x;
				level = iTarget.y;
			}
		}
		
		public void SetTargetBlocked(Vector3 iTarget) {
			target = iTarget.x;
			level = iTarget.y;
			
			UpdateDirection();
		}
		
		public int GetIntention() {
			if (target < transform.position.x) {
				return -1;				
			}
			if (target > transform.position.x) {
				return 1;
			}
			return 0;
		}
		
		public void SetIdle() {
			target = transform.position.x;
		}
		
		public bool IsDown() {
			return down;
		}
		
		public void Down() {
			// Crouches only once and never during a Block state. The goal moves 0.25 toward the
			// current facing, given by the sign of direction, and that side is kept in
			// directionDown for Up. Any pending roll is cleared.
			if (!down) {
				if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
					targetPosition = transform.position;
					
					if (direction > 0) {
						targetPosition.x += 0.25f;
						SetTargetBlocked (targetPosition);
						
					}
					else if (direction <= 0) {
						targetPosition.x -= 0.25f;
						SetTargetBlocked (targetPosition);
						
					}
					
					directionDown = direction;
					
					animator.SetBool(downID, true);
					down = true;
					
					animator.ResetTrigger(rollID);
				}
			}
		}
		
		public void Up() {
			if (down) {
				if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
					// Standing is refused if a Wall-tagged collider lies within the standing
					// height above, found by casting a sphere of the controller's radius upward;
					// the actor then stays down.
					hit = Physics.SphereCastAll(transform.position, controller.radius, Vector3.up, originalHeight);
					
					allowUp = true;
					
					for(int i = 0; i < hit.Length; i++) {
						if (hit[i].collider.tag == "Wall") {
							allowUp = false;
						}
					}
					
					if (allowUp) {
						targetPosition = transform.position;
						
						// Rising nudges the goal 0.15 to the side the crouch went, not to the
						// current facing.
						if (directionDown > 0) {
							targetPosition.x += 0.15f;
							SetTargetBlocked (targetPosition);
							
						}
						else if (directionDown <= 0) {
							targetPosition.x -= 0.15f;
							SetTargetBlocked (targetPosition);
							
						}
					
						animator.SetBool(downID, false);
						down = false;
						
						animator.ResetTrigger(rollID);
					}
				}
			}
		}
		
		/// <summary>
		/// Either stands up, or sets the goal to the current x so Direction becomes zero.
		/// </summary>
		public void Stop() {
			if (down) {
				Up ();
			}
			else {
				SetIdle();
			}
		}
		
		public void Run() {
			animator.SetBool(runID, true);
		}
		
		public void Walk() {
			animator.SetBool(runID, false);
		}
		
		public void Roll() {
			if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
				animator.SetTrigger(rollID);
			}
		}
		
		public void Climb() {
			if (name == "JackBarnett") {
				// Climbing starts only outside a Free-tagged state, and only when a
				// Platform-tagged collider lies within 0.25 of the first sensor; the first match
				// fires ClimbUp. Any other object just idles.
				if (animator.GetCurrentAnimatorStateInfo(0).tagHash != freeID) {
					collide = Physics.OverlapSphere(sensors[0].transform.position, 0.25f);
					
					for (int i = 0; i < collide.Length; i++) {
						if (collide[i].tag == "Platform") {
							animator.SetTrigger(climbUpID);
							break;
							
						}
					}
				}
			}
			else {
				SetIdle();
			}
		}
		
		public void ClimbTall() {
			if (name == "JackBarnett") {
				// Needs a goal more than 2 above; for example, at y 0 level must exceed 2.
				if (level > transform.position.y + 2) {
					if (animator.GetCurrentAnimatorStateInfo(0).tagHash != blockID) {
						animator.SetTrigger(climbTallID);
					}
				}
			}
		}
		
		public void ClimbPlatformTall() {
			if (name == "JackBarnett") {
				// Same check as Climb, but for PlatformTall colliders and the ClimbTall trigger.
				if (animator.GetCurrentAnimatorStateInfo(0).tagHash != freeID) {
					collide = Physics.OverlapSphere(sensors[0].transform.position, 0.25f);
					
					for (int i = 0; i < collide.Length; i++) {
						if (collide[i].tag == "PlatformTall") {
							animator.SetTrigger(climbTallID);
							break;
							
						}
					}
				}
			}
			else {
				SetIdle();
			}
		}
		
		public void Fall() {
			if (name == "JackBarnett") {
				animator.SetTrigger(fallID);
			}
		}
		
		public void LandTall() {
			if (name == "JackBarnett") {
				animator.SetTrigger(landTallID);
			}
		}
		
		public void Land() {
			if (name == "JackBarnett") {
				animator.SetTrigger(landID);
			}
		}
		
		public void Grounded() {
			if (name == "JackBarnett") {
				animator.ResetTrigger(landID);
			}
		}
		
		public void GroundDistance(float distance) {
			if (name == "JackBarnett") {
				animator.SetFloat(groundID, distance);
			}
		}
		
		public void Die() {
			// The died flag makes any later call do nothing; the laser is switched off before the
			// death animation.
			if (!died) {
				died = true;
				
				StopShot();
				
				animator.SetTrigger(dieID);
			}
		}
		
		public bool IsDead() {
			return died;
		}
		
		private bool shotting = false;
		
		Vector2 enemyVector = Vector2.zero;
		float shotAngle = 0;
		
		public void Shot(Vector3 enemy) {
			// A new shot is ignored while one is under way.
			if (!shotting) {
				shotting = true;
				
				enemyVector.Set(enemy.x - transform.position.x, enemy.y - transform.position.y);
				// Vector2.Angle gives 0 to 180 degrees measured from the right.
				shotAngle = Vector2.Angle(Vector2.right, enemyVector);
				
				// When the goal points to the enemy's side and the actor is walking, running or
				// idle, the angle is folded into 0–90 from the horizontal. Above 30 degrees it
				// picks top or bottom by height; otherwise it picks front. Example: offset (-4, 1)
				// gives about 166, folded to about 14, so ShotFront; offset (3, 3) gives 45 with
				// the enemy above, so ShotTop. In any other case, including a goal at the current
				// x, the goal is set at the enemy.
				if ((GetIntention() == -1 && enemy.x < transform.position.x)|| (GetIntention() == 1 && enemy.x > transform.position.x)) {
					if (animator.GetCurrentAnimatorStateInfo(0).IsName("Walk") ||
						animator.GetCurrentAnimatorStateInfo(0).IsName("Run") ||
						animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
						if (shotAngle > 90) {
							shotAngle = 180 - shotAngle;
						}
						
						if (shotAngle > 30) {
							if (enemy.y > transform.position.y) {
								animator.SetTrigger(shotTopID);
							}
							else {
								animator.SetTrigger(shotBotID);
							}
						}
						else {
							animator.SetTrigger(shotFrontID);
						}
					}
				}
				else {
					SetTarget(enemy);
				}
			}
		}
		
		public void StartShot() {
			// The laser turns on, with its sound, only while a shot state is playing.
			if (laser) {
				if (animator.GetCurrentAnimatorStateInfo(0).IsName("ShotTop") ||
					animator.GetCurrentAnimatorStateInfo(0).IsName("ShotFront") ||
					animator.GetCurrentAnimatorStateInfo(0).IsName("ShotBot")) {
						laser.SetActive(true);
						
						SoundManager.PlaySFX(SoundManager.Load("LaserRobot"));
				}
			}
		}
		
		public void StopShot() {
			if (laser) {
				laser.SetActive(false);
			}
		}
		
		private void UpdateDirection() {
			// Direction is the signed x gap to the goal; for example, goal 5 at x 3 gives 2.
			direction = target - transform.position.x;
			
			animator.SetFloat(rotationID, transform.eulerAngles.y);
			
			animator.SetFloat(directionID, direction);
		}
		
		public GameObject laser;
		
		public GameObject[] sensors;
		
		public bool SomethingAhead(Vector3 targetDirection) {
			// Only the x part counts, so the cast runs level to the left or right; Normalize
			// leaves a zero vector at zero.
			targetDirection.Scale (Vector3.right);
			targetDirection.Normalize ();
			
			// A sphere of the controller's radius is cast from the standing height out to three
			// radii, and any Wall-tagged hit blocks.
			hit = Physics.SphereCastAll(transform.position +  (Vector3.up * originalHeight), controller.radius, targetDirection, controller.radius*3);
					
			for(int i = 0; i < hit.Length; i++) {
				if (hit[i].collider.tag == "Wall") {
					return true;
				}
			}
			
			// One specifically named object also checks lower, at 30% of the height, for
			// Platform-tagged colliders.
			if (name == "Susan") {
				hit = Physics.SphereCastAll(transform.position +  (Vector3.up * originalHeight * 0.3f), controller.radius, targetDirection, controller.radius*3);
					
				for(int i = 0; i < hit.Length; i++) {
					if (hit[i].collider.tag == "Platform") {
						return true;
					}
				}
			}
			
			return false;
		}
	}
}
