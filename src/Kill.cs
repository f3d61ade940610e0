/*
 * Trigger volume that kills any collider tagged Player by calling Die on its ActorInput2DHelper.
 */
using Game;
using UnityEngine;

public class Kill : MonoBehaviour {
    private ActorInput2DHelper actor;
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            actor = collider.gameObject.GetComponent<ActorInput2DHelper>();
            actor.Die();
        }
    }
}
