/*
 * Collects a three-digit code from CalculatorButton taps and checks it against the three
 * characters of a CharacterRoulette. characters holds the entered digits, with -1 for an empty
 * slot, and UpdateChars shows the one sprite per slot whose index matches. On the third digit,
 * input locks and a result background and sound play. One second later Ok or Reset runs; Ok also
 * sets the game state, lets the player move and closes the panel.
 */
using UnityEngine;

public class Calculator : MonoBehaviour
{
	public CharacterRoulette pass;
	
	public GameObject[] characters1;
	public GameObject[] characters2;
	public GameObject[] characters3;
	
	public GameObject backgroundError;
	public GameObject backgroundOk;
	
	public GameObject calcGUI;
	
	public GameObject calcPanel;
	
	private int nchar = 0;
	private int[] characters;
	
	private bool push = true;
	
	void Start() {
		// Allocated before Reset, which writes all three slots.
		characters = new int[3];
		
		Reset();
		
		UpdateChars();
	}
	
	void Update() {
		UpdateChars();
	}
	
	void UpdateChars() {
		// Each characters array needs at least nine entries; a slot holding -1 or a value above 8
		// shows no sprite.
		for (int i = 0; i < 9; i++) {
			if (i == characters[0]) {
				characters1[i].SetActive(true);
			}
			else {
				characters1[i].SetActive(false);
			}
			
			if (i == characters[1]) {
				characters2[i].SetActive(true);
			}
			else {
				characters2[i].SetActive(false);
			}
			
			if (i == characters[2]) {
				characters3[i].SetActive(true);
			}
			else {
				characters3[i].SetActive(false);
			}
		}
	}
	
	public void PushChar(int character) {
		if (push) {
			characters[nchar] = character;
			
			nchar ++;
			
			if (nchar == 3) {
				if (CheckCode()) {
					backgroundOk.SetActive(true);
					// push stays false until Reset, so taps during the one-second delay can't
					// write past the third slot.
					push = false;
					
					SoundManager.PlaySFX(SoundManager.Load("ButtonPanelCorrect"));
					
					Invoke("Ok", 1.0f);
				}
				else {
					backgroundError.SetActive(true);
					push = false;
					
					SoundManager.PlaySFX(SoundManager.Load("ButtonPanelFail"));

					Invoke("Reset", 1.0f);
				}
			}
		}
	}
	
	private bool CheckCode() {
		// An inactive roulette makes every code wrong.
		if (pass.gameObject.activeSelf == false) {
			return false;
		}
		
		if (characters[0] == pass.character1 && characters[1] == pass.character2 && characters[2] == pass.character3) {
			return true;
		}
		
		return false;
	}
	
	public void Reset() {
		characters[0] = -1;
		characters[1] = -1;
		characters[2] = -1;
		
		nchar = 0;
		
		push = true;
		
		backgroundError.SetActive(false);
		backgroundOk.SetActive(false);
	}
	
	private void Ok() {
		Reset();
		
		Moon.Core.Singleton<Game.GameManager>.Instance.gameState = "TheGood";
		
		Moon.Core.Singleton<Game.GameManager>.Instance.players.movePlayer = true;
		
		calcPanel.SetActive(false);
		calcGUI.SetActive(false);
	}
}
