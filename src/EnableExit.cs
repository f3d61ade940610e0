using UnityEngine;

public class EnableExit : MonoBehaviour {

	public Mantis mantis;

	// Use this for initialization
	void Start () 
	{
		// Blocks as a wall until the mantis dies, then becomes climbable.
		tag = "Wall";
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(mantis != null && mantis.IsDeath())
		{
			tag = "PlatformTall";
		}
	}
}
