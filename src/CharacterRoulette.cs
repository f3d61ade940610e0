/*
 * Picks three different random character indices at start and, in each of three object arrays,
 * shows only the object at that array's chosen index and hides the rest.
 */
using UnityEngine;

public class CharacterRoulette : MonoBehaviour {

	public GameObject[] characters1;
	public GameObject[] characters2;
	public GameObject[] characters3;
	public int character1;
	public int character2;
	public int character3;
	public bool test;

	// Use this for initialization
	void Start ()
	{
		// Seeds from the clock tick count, cut down to an int, so each run gives a different draw.
		Random.seed = (int)System.DateTime.Now.Ticks;
		character1 = Random.Range(0, 8);

		do
		{
			character2 = Random.Range(0, 8);
		}
		while(character2 == character1);

		// Redraws until the third index differs from both of the others.
		do
		{
			character3 = Random.Range(0, 8);
		}
		while(character3 == character2 || character3 == character1);

		// Test mode overrides the draw and shows index 0 in all three arrays.
		if(test)
		{
			character1 = 0;
			character2 = 0;
			character3 = 0;
		}

		// Each of the three arrays needs at least nine entries.
		for(int i = 0; i < 9; i++)
		{
			if(i == character1)
			{
				characters1[i].SetActive(true);
			}
			else
			{
				characters1[i].SetActive(false);
			}

			if(i == character2)
			{
				characters2[i].SetActive(true);
			}
			else
			{
				characters2[i].SetActive(false);
			}

			if(i == character3)
			{
				characters3[i].SetActive(true);
			}
			else
			{
				characters3[i].SetActive(false);
			}
		}
	}
}
