/*
 * Opens a door once the signal object's scale reaches a target x and z, then turns itself off.
 */
using Game;
using UnityEngine;

public class PassGranted : MonoBehaviour
{
	public GameObject[] disableObjects;
	public GameObject signal;
	public GameObject door;
	
	public float x = 1.2f;
	public float z = 1f;
	
	private Animator doorAnimator;
	private bool pass;
	
	// Use this for initialization
	void Start ()
	{
		doorAnimator = door.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!pass) {
			// Both axes must be within 0.1 of the target; with x = 1.2 a scale x of 1.15 passes
			// and 1.35 does not.
			if(Mathf.Abs(signal.transform.localScale.x - x) < 0.1f) {
				if(Mathf.Abs(signal.transform.localScale.z - z) < 0.1f) {
					pass = true;
					GrantPass();
				}
			}
		}
	}
	
	private void GrantPass()
	{
		SoundManager.PlaySFX(SoundManager.Load("ButtonPanel"));
		doorAnimator.SetBool("Open", true);
		for(int i = 0; i < disableObjects.Length; i++) {
			disableObjects[i].SetActive(false);
		}
		// Restores player movement and deactivates this object so the check stops.
		GameManager.Instance.players.movePlayer = true;
		gameObject.SetActive(false);
	}
}
