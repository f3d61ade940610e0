/*
 * Keeps a CharacterController character on a fixed depth plane and drives its falling, landing,
 * climbing and platform riding. FixedUpdate pins z to the stored plane and snaps the facing to 90
 * or 270 degrees in "Grid"-tagged states. It also resizes the controller, and any capsule, from
 * the animator's "Height" parameter. Update applies gravity outside "Free"-tagged states and
 * probes the ground below to tell the helper about falls and landings. OnControllerColliderHit
 * triggers climbs and records a platform under the character, which the next Update follows before
 * clearing it.
 */
using UnityEngine;

namespace Game
{
	public class MecanimPositionFix : MonoBehaviour
	{
	    /// <summary>
	    /// Hashes of the animator state tags "Grid" and "Free", compared against tagHash of layer
	    /// 0.
	    /// </summary>
	    private int gridID, freeID;
		private Animator animator;
		private CharacterController controller;
		/// <summary>
		/// Depth plane the character is held on; starts at the spawn z and changes only through
		/// AlignZ.
		/// </summary>
		private float z;
		private Vector3 position;
		private Quaternion rotation;
		/// <summary>
		/// Vertical speed, accumulated downward while airborne and zeroed whenever the airborne
		/// branch is not taken.
		/// </summary>
		private float vSpeed;
	    private ActorInput2DHelper helper;
	    private int heightID;
	    /// <summary>
	    /// Standing controller height and center y captured in Start, used as the reference when
	    /// the animator shrinks the collider.
	    /// </summary>
	    private float height, heightCenter;
		private Vector3 vel = Vector3.zero, center = Vector3.zero;
		private float gravity = 9.8f;
	    private Ray heightRay;
	    private RaycastHit heightHit;
	    /// <summary>
	    /// Largest ground distance seen during the current fall; decides between Fall, Land and
	    /// LandTall.
	    /// </summary>
	    private float fallDistance;
	    private Transform activePlatform;
	    /// <summary>
	    /// Character position on the platform, recorded in world and platform-local space when a
	    /// hit sets the platform.
	    /// </summary>
	    private Vector3 activeLocalPlatformPoint, activeGlobalPlatformPoint;
	    private Vector3 lastPlatformVelocity;
	    private CapsuleCollider capsule;
	    
		void Start()
		{
            position = Vector3.zero;
			
			animator = GetComponent<Animator>();
			controller = GetComponent<CharacterController>();
			z = transform.position.z;
			gridID = Animator.StringToHash("Grid");
			freeID = Animator.StringToHash("Free");
		    heightID = Animator.StringToHash("Height");
		    height = controller.height;
		    heightCenter = controller.center.y;
		    
		    heightRay = new Ray(transform.position, Vector3.down);
		    helper = GetComponent<ActorInput2DHelper>();
		    
		    capsule = GetComponent<CapsuleCollider>();
		}
		
		void FixedUpdate ()
		{
		    // Root motion stays off while position and rotation are overwritten, and is turned
		    // back on once they are set.
		    animator.applyRootMotion = false;
		    position = transform.position;
			position.z = z;
			transform.position = position;
			
			if( animator.GetCurrentAnimatorStateInfo(0).tagHash == gridID )
			{
				// Any yaw below 180 snaps to 90, otherwise to 270; for example 85 becomes 90 and
				// 200 becomes 270.
				if( transform.rotation.eulerAngles.y < 180f ) {
					rotation = Quaternion.Euler(0, 90, 0);
				}
				else {
					rotation = Quaternion.Euler(0, 270, 0);
				}
				transform.rotation = rotation;
			}
			
			animator.applyRootMotion = true;
		    
		    
		    controller.height = animator.GetFloat(heightID);
		    // Keeps the collider's bottom fixed while it shrinks: height 2, center 1 and an
		    // animator height of 1.2 give center 1 - 0.8 * 0.5 = 0.6, so the bottom stays at 0.6 -
		    // 0.6 = 0.
		    center.y = heightCenter - ((height - controller.height) * 0.5f);
		    controller.center = center;
		    
		    // A CapsuleCollider is optional; when present it mirrors the controller's size.
		    if(capsule) {
		        capsule.height = controller.height;
		        capsule.center = controller.center;
		    }
		}
		
		void Update()
		{
			if( animator.GetCurrentAnimatorStateInfo(0).tagHash != freeID && !controller.isGrounded) {
				// Gravity integrates per frame, so after about half a second of falling the speed
				// nears -4.9.
				vSpeed = vSpeed - gravity * Time.deltaTime;
				vel.y = vSpeed;
				controller.Move(vel * Time.deltaTime);
				
				if(!controller.isGrounded) {
				    heightRay.origin = transform.position;
				    // The probe reaches only 10 units; beyond that no distance is reported and
				    // fallDistance stops growing.
				    if(Physics.Raycast(heightRay, out heightHit, 10f)) {
				        helper.GroundDistance(heightHit.distance);
				        if(heightHit.distance > fallDistance) {
				            fallDistance = heightHit.distance;
				            // Fall can be sent on several frames, each time the distance grows
				            // past 1.
				            if(fallDistance > 1f) {
				                helper.Fall();
				            }
				        }
				    }
				}
				
			}
			else if(controller.isGrounded && fallDistance > 0f) {
			    helper.GroundDistance(0f);
			    if(fallDistance > 1f) {
			        helper.LandTall();
			    }
			    else {
			        helper.Land();
			    }
			    fallDistance = 0f;
			    vSpeed = 0f;
			}
			else {
			    // Grounded without a fall, or in a "Free"-tagged state, the fall tracking simply
			    // resets.
			    fallDistance = 0f;
			    vSpeed = 0f;
			}


            if (activePlatform != null)
            {
                Vector3 newGlobalPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
                // Displacement of the platform since the hit: the stored local point mapped
                // through the platform's current transform minus its old world position.
                Vector3 moveDistance = (newGlobalPlatformPoint - activeGlobalPlatformPoint);
                if (moveDistance != Vector3.zero) {
                    controller.Move(moveDistance);
                }
            }
            // The platform must be set again by a new hit to keep being followed.
            activePlatform = null;
		}
		private void LateUpdate()
		{
		}
		
		private void OnControllerColliderHit(ControllerColliderHit hit)
		{
			if(hit.collider.tag == "Wall") {
				helper.SetIdle();
			}
			else if(hit.collider.tag == "Platform") {
				// Climbing starts only against a face whose normal points almost exactly along x.
				if(Mathf.Abs(hit.normal.x) > 0.99999f) {
					helper.Climb();
				}
			}
			else if(hit.collider.tag == "PlatformTall") {
				if(Mathf.Abs(hit.normal.x) > 0.99999f) {
					helper.ClimbPlatformTall();
				}
			}
			
			// A platform counts only when moving almost straight down onto a surface whose normal
			// leans upward by more than 0.5.
			if(hit.moveDirection.y < -0.9f) {
			    if(hit.normal.y > 0.5f) {
			        activePlatform = hit.collider.transform;
			    }
			}
		    // Records the character's position relative to the platform each hit, as the reference
		    // for the next Update.
		    if(activePlatform != null) {
		        activeGlobalPlatformPoint = transform.position;
		        activeLocalPlatformPoint = activePlatform.InverseTransformPoint(transform.position);
		    }
		}
		
		/// <summary>
		/// Sets the depth plane that FixedUpdate clamps z to from the next physics step.
		/// </summary>
		public void AlignZ(float newZ)
		{
			z = newZ;
		}
	}
}
