/*
 * Decides once, in Awake, whether the screen measures under six inches diagonally, and exposes
 * that flag through IsSmartphone.
 */
using System;
using UnityEngine;

namespace Game
{
public class Environment : MonoBehaviour
{
	private bool isSmartphone = false;

	private void CheckDevice()
	{
		// Unity reports dpi as zero when it is unknown, and the flag then stays false.
		if (Screen.dpi != 0)
		{
			float width = Screen.width / Screen.dpi;
			float height = Screen.height / Screen.dpi;
			float diagonalInches = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
			if (diagonalInches < 6.0f)
				isSmartphone = true;
		}
	}

	private void Awake()
	{
        CheckDevice();
	}

	// Use this for initialization
	private void Start()
	{

	}

    // Update is called once per frame
	private void Update()
	{

	}

	public bool IsSmartphone()
	{
		return isSmartphone;
	}

}

}
