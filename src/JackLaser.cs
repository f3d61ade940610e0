/*
 * Draws a laser from this object along its forward axis with a LineRenderer, ending the line at
 * the first raycast hit. Each frame it damages what it hits: enemies die and lose their collider,
 * and bosses take a hit.
 */
using UnityEngine;

public class JackLaser : MonoBehaviour {
    private LineRenderer lr;
    private RaycastHit hit;
    private Vector3 target;
    private Vector3 originalTarget;

	// Use this for initialization
	private void Start() {
        if (lr == null) {
            lr = GetComponent<LineRenderer>();
        }
        // Default end point, 32 units ahead on the local z axis, used when the ray hits no
        // collider.
        originalTarget.Set(0, 0, 32.0f);
	}

    private void OnEnable() {
        if (lr == null) {
            lr = GetComponent<LineRenderer>();
        }
        if (Physics.Raycast(transform.position, transform.forward, out hit)) {
            if (hit.collider) {
                target.Set(0, 0, hit.distance);
                lr.SetPosition(1, target);
            }
        }

    }

    // Update is called once per frame
    private void Update() {
        if (Physics.Raycast(transform.position, transform.forward, out hit)) {
            if (hit.collider) {
                target.Set(0, 0, hit.distance);
                lr.SetPosition(1, target);
            } else {
                lr.SetPosition(1, originalTarget);
            }
            if (hit.collider.tag == "Enemy") {
                hit.collider.GetComponent<Game.Alien3Mind>().Die();
                // Disabling the collider stops later rays from hitting and killing the same enemy
                // again.
                hit.collider.enabled = false;
            } else if (hit.collider.tag == "Boss") {
                hit.collider.GetComponent<Shootable>().Hit();
            }
        }
	}
}
