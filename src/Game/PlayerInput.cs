/*
 * Holds up to two player objects and tracks which one is active, forwarding movement commands to
 * that player's ActorInput2DHelper. Awake selects player1 by default. Switching methods change the
 * object and the helper together, and each forwarder does nothing when no helper is active. Two
 * public flags let other scripts block input or movement.
 */
using UnityEngine;

namespace Game
{
	public class PlayerInput : MonoBehaviour
	{
		public GameObject player1;
		public GameObject player2;
		
		private ActorInput2DHelper player1Helper;
		private ActorInput2DHelper player2Helper;
		private ActorInput2DHelper activePlayer;
		
		private GameObject currentPlayer;
		
		public bool allowInput = true;
		public bool movePlayer = true;

		void Awake()
		{
			// player1 becomes active only if assigned; with no player1 nothing is active until a
			// switch.
			if(player1 != null) {
				player1Helper = player1.GetComponent<ActorInput2DHelper>();
				activePlayer = player1Helper;
				currentPlayer = player1;
			}
		    if(player2 != null) {
				player2Helper = player2.GetComponent<ActorInput2DHelper>();
			}
		}

		public GameObject GetActivePlayer()
		{
			return currentPlayer;
		}
		
		public ActorInput2DHelper GetActivePlayerHelper()
		{
			return activePlayer;
		}
		
		public void ChangeActivePlayer()
		{
			// Toggles by comparing helpers: from player1 it goes to player2, and from any other
			// state back to player1.
			if(activePlayer == player1Helper) {
				activePlayer = player2Helper;
				currentPlayer = player2;
			}
			else {
				activePlayer = player1Helper;
				currentPlayer = player1;
			}
		}
		
		public void ActiveMainPlayer()
		{
			activePlayer = player1Helper;
			currentPlayer = player1;
		}
		
		public void ActiveSecondaryPlayer()
		{
			activePlayer = player2Helper;
			currentPlayer = player2;
		}

		public void SetTarget(Vector3 iTarget)
		{
			if(activePlayer != null) {
				activePlayer.SetTarget(iTarget);
			}
		}
		
		public void Down()
		{
			if(activePlayer != null) {
				activePlayer.Down();
			}
		}
		
		public void Up()
		{
			if(activePlayer != null) {
				activePlayer.Up();
			}
		}
		
		public void Run()
		{
			if(activePlayer != null) {
				activePlayer.Run();
			}
		}
		
		public void Walk()
		{
			if(activePlayer != null) {
				activePlayer.Walk();
			}
		}
		
		public void Roll()
		{
			if(activePlayer != null) {
				activePlayer.Roll();
			}
		}
		
		/// <summary>
		/// Plain accessors for the flags, which other scripts may also set directly.
		/// </summary>
		public bool InputAllowed()
		{
			return allowInput;
		}
		
		public bool PlayerCanMove()
		{
			return movePlayer;
		}
	}
}
