/*
 * Singleton that forwards input and movement checks to the assigned PlayerInput, returns false
 * when none is assigned, and holds a shared game-state string.
 */
using UnityEngine;
using Moon.Core;

namespace Game
{
public class GameManager : Singleton<GameManager>
{
	public PlayerInput players;
	public string gameState = string.Empty;

	public bool IsInputAllowed()
	{
		if (players != null)
		{
			return players.InputAllowed();
		}
		return false;
	}

	public bool PlayerCanMove()
	{
		if (players != null)
		{
			return players.PlayerCanMove();
		}
		return false;
	}

}

}
