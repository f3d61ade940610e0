using UnityEngine;

public class DeadAliens : MonoBehaviour {

	public Game.Alien3Mind[] aliens;
	public Game.ExitArea exit;
	private bool success = false;

	// Use this for initialization
	void Start () {
		exit.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rechecked every frame; with an empty array the exit opens at once.
		success = true;
		for(int i = 0; i < aliens.Length; i++)
		{
			if(!aliens[i].IsDead())
				success = false;
		}

		if(success)
		{
		// The exit stays open once shown; it is never hidden again.
		exit.gameObject.SetActive(true);
		}
	}
}
