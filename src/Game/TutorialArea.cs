/*
 * Shows a tutorial object while the active player stands in a box around this transform and
 * matches a required animator state. Reaching the pass state retires it for good.
 */
using UnityEngine;

namespace Game
{
	public class TutorialArea : MonoBehaviour
	{
		public string playerState;
		public bool negateState;
		public string passState;
		public GameObject tutorial;
		
		private Bounds bbox;
		private GameObject player;
		private Animator animator;
		
		private bool activated;
		
		// Use this for initialization
		void Start ()
		{
			// Box centered on the transform with size equal to localScale, as in MusicArea.
			bbox.SetMinMax(transform.position, transform.position);
			bbox.Expand(transform.localScale);
			// The active player is read once here, so it relies on SceneConfig having registered
			// players in Awake, and later player switches are not followed.
			player = GameManager.Instance.players.GetActivePlayer();
			animator = player.GetComponent<Animator>();
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(player != null) {
				if(!activated && bbox.Contains(player.transform.position)) {
					// Negated: show whenever the player is not in playerState; otherwise an empty
					// playerState shows it in any state.
					if(negateState) {
						if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + playerState)) {
							tutorial.SetActive(true);
						}
					}
					else if(playerState == string.Empty || animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + playerState)) {
						tutorial.SetActive(true);
					}
					// Reaching passState sets activated; from the next frame the else branch hides
					// the tutorial permanently.
					if(animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + passState)) {
						activated = true;
					}
				}
				else {
					tutorial.SetActive(false);
				}
			}
		}
	}
}
