using UnityEngine;

/// <summary>
/// Mirrors this object's renderer enabled state onto target's active state every frame.
/// </summary>
public class RendererEnabler : MonoBehaviour
{
	public GameObject target;
	
	// Update is called once per frame
	void Update ()
	{
		if(renderer.enabled) {
			target.SetActive(true);
		}
		else {
			target.SetActive(false);
		}
	}
}
