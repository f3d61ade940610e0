/*
 * Guard robot that walks between two guard points, shoots players it sees and can enter an open
 * jail to patrol inside it. Update checks kill range every frame, then runs one mode by priority:
 * waiting for a jail to close, attacking, patrolling in a jail, or guarding. Entering a jail
 * shifts the robot's z by jailZ. After two turns inside it, it returns to the entry x, shifts
 * back, enables the jail's Commander and waits for "Close". While in "Robot_Move" its facing snaps
 * to 90 or 270 degrees.
 */
using UnityEngine;
using Game;
using Moon.Core;

public class RobotPatrol : MonoBehaviour
{
    public GameObject guardPointStart;
    public GameObject guardPointEnd;
    
    public GameObject jail1Position;
    public GameObject jail2Position;
    
    public GameObject jail1;
    public GameObject jail2;
    
    public Commander jail1Commander;
    public Commander jail2Commander;
    
    private Animator jail1Animator;
    private Animator jail2Animator;
    
    /// <summary>
    /// Half-width of the walk inside a jail, measured from the x where the robot entered.
    /// </summary>
    public float patrolDistance = 0.8f;
    /// <summary>
    /// Depth offset added to the starting z while inside a jail; start z 0 and jailZ 2.5 give a
    /// jail z of 2.5.
    /// </summary>
    public float jailZ = 2.5f;
    
    public GameObject laser;
    public GameObject energy;
    public GameObject target;
    public float killDistance = 1f;
    
    private Animator animator;
    private Quaternion rotation;
    private int direction = 1; // 0 to left, 1 to right
    private bool patrol;
    /// <summary>
    /// Turns made in the current jail; two mean one full walk right and left.
    /// </summary>
    private int patrolStatus;
    /// <summary>
    /// Animator and Commander of the jail the robot is inside.
    /// </summary>
    private Animator patrolJail;
    private Commander jailCommander;
    /// <summary>
    /// Set after leaving a jail and cleared once its animator reaches "Close"; all other behavior
    /// pauses until then.
    /// </summary>
    private bool clossing;
    
    private Vector3 patrolPos = Vector3.zero;
    private Vector3 robotDepth = Vector3.zero;
    private Vector3 jailDepth = Vector3.zero;
    private RaycastHit hit;
    private bool attack;
    /// <summary>
    /// Charge and fire timers for an attack; the charge runs first, then the laser stays on while
    /// fire runs.
    /// </summary>
    private TimeRangeVar accumulate;
    private TimeRangeVar fire;
    
    private ActorInput2DHelper player;
    
    /// <summary>
    /// Makes the kill sequence start only once.
    /// </summary>
    private bool spin;
	// Use this for initialization
	void Start ()
	{
	    // Both depth vectors keep only their z; x and y are replaced from the current position on
	    // each swap.
	    robotDepth = transform.position;
	    jailDepth = transform.position;
	    jailDepth.z += jailZ;
	    
	    animator = GetComponent<Animator>();
	    animator.SetFloat("Speed", 1f);
	    
	    jail1Animator = jail1.GetComponent<Animator>();
	    jail2Animator = jail2.GetComponent<Animator>();
	    
	    accumulate = new TimeRangeVar(0f, 1f, 3.5f);
	    fire = new TimeRangeVar(0f, 1f, 0.8f);
	    
	    player = target.GetComponent<ActorInput2DHelper>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Proximity kill is checked in every mode.
	    if(Vector3.Distance(transform.position, target.transform.position) < killDistance) {
	        Kill();
	    }
	    if(clossing) {
	        if(patrolJail.GetCurrentAnimatorStateInfo(0).IsName("Close")) {
	            clossing = false;
	        }
	    }
	    else if(attack) {
	        // First attack frame starts the charge and shows the energy effect; later frames
	        // advance it.
	        if(!accumulate.Started()) {
	            accumulate.Start();
	            energy.SetActive(true);
	            SoundManager.PlaySFX(SoundManager.Load("Acumulation"));
	        }
	        else {
	            accumulate.Value();
	            // After the charge the laser is shown for one fire run and then hidden.
	            if(accumulate.Done()) {
	                if(!fire.Started()) {
	                    energy.SetActive(false);
	                    laser.SetActive(true);
	                    fire.Start();
	                    SoundManager.PlaySFX(SoundManager.Load("LaserRobot"));
	                }
	                else {
	                    fire.Value();
	                    if(fire.Done()) {
	                        laser.SetActive(false);
	                    }
	                }
	            }
	        }
	        
	        // The attack ends when the animator returns to "Robot_Move", which hides both effects
	        // and stops both timers for the next attack.
	        if(animator.GetCurrentAnimatorStateInfo(0).IsName("Robot_Move")) {
	            attack = false;
	            energy.SetActive(false);
	            laser.SetActive(false);
	            accumulate.Stop();
	            fire.Stop();
	        }
	    }
	    else if(patrol) {
	        // Turns only while heading the way that crossed the bound, so each crossing counts
	        // once. Entry x 10 with distance 0.8 turns past 10.8 heading right and past 9.2
	        // heading left.
	        if(transform.position.x < patrolPos.x - patrolDistance && direction == 0) {
	            patrolStatus++;
	            Turn();
	        }
	        if(transform.position.x > patrolPos.x + patrolDistance && direction == 1) {
	            patrolStatus++;
	            Turn();
	        }
	        
	        if(patrolStatus >= 2) {
	            // After both turns, the robot leaves once it is back within 0.1 of the entry x and
	            // the jail is still open.
	            if(Mathf.Abs(patrolPos.x - transform.position.x) < 0.1f) {
	                if(patrolJail.GetCurrentAnimatorStateInfo(0).IsName("Open")) {
	                    JailOut();
					    JailClose();
					    clossing = true;
					}
	            }
	        }
	    }
	    else {
		    // Guard points bound the walk, with the same direction check as the jail bounds.
		    if(transform.position.x < guardPointStart.transform.position.x && direction == 0) {
		        Turn();
		    }
		    if(transform.position.x > guardPointEnd.transform.position.x && direction == 1) {
		        Turn();
		    }
		    
		    // Spotting is skipped during the turn animation; the ray starts at the laser object
		    // along its forward axis.
		    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Turn")) {
		        if(Physics.Raycast(laser.transform.position, laser.transform.forward, out hit)) {
		            if(hit.collider.tag == "Player") {
		                attack = true;
		                animator.SetTrigger("Attack");
		            }
		        }
		    }
		    
		    // Passing within 0.1 of an open jail's position sends the robot in, with the entry
		    // trigger chosen by the walking direction.
		    if(Mathf.Abs(jail1Position.transform.position.x - transform.position.x) < 0.1f) {
		        if(jail1Animator.GetCurrentAnimatorStateInfo(0).IsName("Open")) {
		            if(direction == 1) {
					    animator.SetTrigger("InLeft");
					}
					else {
					    animator.SetTrigger("InRight");
					}
				    JailIn();
				    jailCommander = jail1Commander;
				    patrolJail = jail1Animator;
			    }
		    }
		    if(Mathf.Abs(jail2Position.transform.position.x - transform.position.x) < 0.1f) {
		        if(jail2Animator.GetCurrentAnimatorStateInfo(0).IsName("Open")) {
		            if(direction == 1) {
					    animator.SetTrigger("InLeft");
					}
					else {
					    animator.SetTrigger("InRight");
					}
				    JailIn();
				    jailCommander = jail2Commander;
				    patrolJail = jail2Animator;
			    }
		    }
		}
		
		// Forces the facing to one of two yaws while walking, as MecanimPositionFix does for the
		// player.
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Robot_Move")) {
			if( transform.rotation.eulerAngles.y < 180f ) {
				rotation = Quaternion.Euler(0, 90, 0);
			}
			else {
				rotation = Quaternion.Euler(0, 270, 0);
			}
			transform.rotation = rotation;
		}
	}
	
	private void JailIn()
	{
	    // Remembers the entry x for the patrol bounds and resets the turn count.
	    patrolPos = transform.position;
	    patrol = true;
	    patrolStatus = 0;
	    jailDepth.x = transform.position.x;
	    jailDepth.y = transform.position.y;
	    transform.position = jailDepth;
	}
	
	private void JailOut()
	{
	    patrol = false;
	    robotDepth.x = transform.position.x;
	    robotDepth.y = transform.position.y;
	    transform.position = robotDepth;
	}
	
	/// <summary>
	/// Enabling the jail's Commander is what drives the jail toward its "Close" state.
	/// </summary>
	private void JailClose()
	{
	    jailCommander.enabled = true;
	}
	
	private void Turn()
	{
	    animator.SetTrigger("Turn");
	    if(direction == 1) {
	        direction = 0;
	    }
	    else {
	        direction = 1;
	    }
	}
	
	private void Kill()
	{
	    if(!spin) {
		    spin = true;
		    player.Stop();
		    animator.SetTrigger("Spin");
		    SoundManager.PlaySFX(SoundManager.Load("ArmRobot"));
		    // The player is stopped at once and Die follows 0.7 seconds later.
		    Invoke("FinishKill", 0.7f);
        }
	}
	
	private void FinishKill()
	{
	    player.Die();
	}
}
