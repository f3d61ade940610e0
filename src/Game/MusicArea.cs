/*
 * Starts this object's AudioSource through MusicManager whenever the active player stands inside a
 * box spanned by this transform.
 */
using Moon.Core;
using UnityEngine;

namespace Game
{
	public class MusicArea : MonoBehaviour
	{
		private GameObject player;
		private Bounds bbox;
		
		// Use this for initialization
		void Start ()
		{
			// The box is centered on the transform with size equal to localScale; scale (4,2,1)
			// gives extents (2,1,0.5).
			bbox.SetMinMax(transform.position, transform.position);
			bbox.Expand(transform.localScale);
			MusicManager.Instance.Init();
		}
	
		// Update is called once per frame
		void Update ()
		{
			player = GameManager.Instance.players.GetActivePlayer();
			if(player != null) {
				if(bbox.Contains(player.transform.position)) {
					// Called every frame inside the box; MusicManager skips sources that are
					// already current.
					MusicManager.Instance.Play(audio);
				}
			}
		}
	}
}
