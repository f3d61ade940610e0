/*
 * Shows a tappable marker only while a target stands in range, and on a recognized tap toggles a
 * bool on another Animator and enables follow-up Commander components. Start hides the renderer
 * and hooks the tap. Update shows or hides the renderer and collider each frame from the target's
 * position and animator state. Tap acts only while the target's base layer is in Idle. With a
 * condition Animator set, its bool chooses between the perform and cancel paths. oneShot sets
 * done, and from then on Update keeps the marker hidden unless useRange is off.
 */
using UnityEngine;
using Game;
using TouchScript.Gestures;
using TouchScript.Events;
using Moon.Core;

public class ActionButton : MonoBehaviour {
	
	public bool useRange = true;
	public GameObject target;
	public float distanceX;
	public float offsetX;
	
	public GameObject actionObject;
	public string action;
	public string conditionState = string.Empty;
	public bool oneShot;
	public GameObject conditionObject;
	private Animator condition;
	private int conditionID;
	
	public Commander perform;
	public Commander cancel;
	
	Animator animator;
	Animator actionAnimator;
	
	int nameHash;
	int downId;
	int rollId;
	int idleId;
	
	int actionId;
	
	/// <summary>
	/// Set only by a successful oneShot tap and read only by Update.
	/// </summary>
	bool done;
	
	void Start() {
		renderer.enabled = false;
		
		this.GetComponent<TapGesture>().StateChanged += Tap;
		
		// Without a target no animator or hashes are set up, so Tap ignores every tap.
		if (target != null) {
			animator = target.GetComponent<Animator>();
			
			downId = Animator.StringToHash("Base Layer.Down");
			rollId = Animator.StringToHash("Base Layer.Roll");
			idleId = Animator.StringToHash("Base Layer.Idle");
			
			if (actionObject != null) {
				actionAnimator = actionObject.GetComponent<Animator>();
				actionId = Animator.StringToHash(action);
			}
			
			if (conditionObject != null) {
				condition = conditionObject.GetComponent<Animator>();
				conditionID = Animator.StringToHash(conditionState);
			}
		}
	}
	
	void Tap(object sender, GestureStateChangeEventArgs args)
	{
		if (GameManager.Instance.IsInputAllowed() && animator != null) {
			nameHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
			
			// The action path needs a recognized gesture and an actionObject, and the target must
			// be in Idle.
			if (args.State == Gesture.GestureState.Recognized && actionObject != null && nameHash == idleId)
			{
				if (condition) {
					if (condition.GetBool(conditionID)) {
						// An empty action skips the toggle; otherwise the named bool flips on
						// every tap.
						if (action != string.Empty) {
							actionAnimator.SetBool(actionId, !actionAnimator.GetBool(actionId));
						}
						
						if (oneShot) {
							done = true;
						}
						
						if (perform) {
							perform.enabled = true;
						}
					}
					else if (cancel) {
						cancel.enabled = true;
					}
				}
				else {
					if (action != string.Empty) {
						actionAnimator.SetBool(actionId, !actionAnimator.GetBool(actionId));
					}
					
					if (oneShot) {
						done = true;
					}
					
					if (perform) {
						perform.enabled = true;
					}
				}
            }
		}
	}
	
	void Update() {
		// With range checking off, the marker stays visible and tappable even after done is set.
		if (!useRange) {
			renderer.enabled = true;
			collider.enabled = true;
			return;
		}
		
		if (target != null && !done) {
			nameHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
			
			// The marker is visible when the offset horizontal gap is under distanceX, the target
			// is 0 to 2 units below, and the target is not in Down or Roll. Example: target x 5,
			// marker x 3 and offsetX -1 give |5-3-1| = 1, inside distanceX 2; target y 0 under
			// marker y 1 gives -1, inside (-2, 0).
			if (Mathf.Abs(target.transform.position.x - transform.position.x + offsetX) < distanceX &&
				target.transform.position.y - transform.position.y > -2 &&
				target.transform.position.y - transform.position.y < 0 &&
				nameHash != downId && nameHash != rollId) {
				renderer.enabled = true;
				collider.enabled = true;
			}
			else {
				renderer.enabled = false;
				collider.enabled = false;
			}
		}
		else {
			renderer.enabled = false;
			collider.enabled = false;
		}
	}
}
