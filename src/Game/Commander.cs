/*
 * Runs a cutscene script held as text lines, one command per frame, using a small state machine
 * for waits. While in ProcessCommand, Update advances currentCommand and hands each line to
 * ProcessCommand. ProcessCommand either acts at once or switches to a wait state, and each wait
 * state returns to ProcessCommand when its condition holds. Commands address actors by an index
 * chosen with Actor, and address targets, labels and avatars by their indices in the inspector
 * arrays.
 */
using System.Globalization;
using UnityEngine;
using Moon.Core;
using Moon.Effects;
using Moon.Gui;

namespace Game
{
	public class Commander : MonoBehaviour
	{
	/// <summary>
	/// ProcessCommand is the first value, so a new Commander starts running its script on the first
	/// Update.
	/// </summary>
	private enum CommanderState
	{
		ProcessCommand,
		NoCommands,
		WaitTime,
		WaitState,
		WaitTouch
	}
	
	public CameraPan parallaxCamera = null;
	public GameObject[] actors;
	public GameObject[] avatarsTop;
	public GameObject[] avatarsBottom;
	public GameObject[] targets;
	public TextLabel[] labels;
	public string[] commands;
	/// <summary>
	/// Cached per actor in Start, in the same order as actors.
	/// </summary>
	private ActorInput2DHelper[] helpers;
	private Animator[] animators;
	/// <summary>
	/// Set by the Actor command, so commands that use the current actor need an Actor line before
	/// them.
	/// </summary>
	private int currentActor = -1;
	/// <summary>
	/// Starts at -1 because Update increments before reading, so the first command run is index 0.
	/// </summary>
	private int currentCommand = -1;
	private CommanderState currentState;
	private string[] commandParams;
	private TimeRangeVar timer;
	private int waitStateId;
	private string scene = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
		helpers = new ActorInput2DHelper[actors.Length];
		for(int i = 0; i < actors.Length; i++)
		{
			helpers[i] = actors[i].GetComponent<ActorInput2DHelper>();
		}
		
		animators = new Animator[actors.Length];
		for(int i = 0; i < actors.Length; i++)
		{
			animators[i] = actors[i].GetComponent<Animator>();
		}
		// Reconfigured by each wait command before use.
		timer = new TimeRangeVar(0, 1, 1);
	}
	
	// Update is called once per frame
	void Update ()
	{		
		switch(currentState)
		{
		case CommanderState.ProcessCommand:
		{	
			currentCommand++;
			// Once past the end, the script idles in NoCommands.
			if(currentCommand < commands.Length)
			{
				ProcessCommand(commands[currentCommand]);
			}
			else
			{
				currentState = CommanderState.NoCommands;
			}
		}break;
		
		case CommanderState.NoCommands:
		{
		}break;
		
		case CommanderState.WaitTime:
		{
			timer.Value();
			if(timer.Done())
			{
				timer.Stop();
				currentState = CommanderState.ProcessCommand;
			}
		}break;
		
		case CommanderState.WaitState:
		{
			// The timer starts on the first frame the current actor's animator is in the awaited
			// state. It advances on later frames and is stopped whenever the animator is in
			// another state.
			if(animators[currentActor].GetCurrentAnimatorStateInfo(0).nameHash == waitStateId)
			{
				if(!timer.Started())
				{
					timer.Start();
				}
				else
				{
					timer.Value();
				}
			}
			else
			{
			timer.Stop();
			}
			
			if(timer.Done())
			{
				currentState = CommanderState.ProcessCommand;
			}
		}break;
		
		case CommanderState.WaitTouch:
		{
			// Waits for a primary mouse button press.
			if(Input.GetMouseButtonDown(0))
			{
				currentState = CommanderState.ProcessCommand;
			}
		}break;
		}
	}
	
	private void ProcessCommand(string command)
	{
		// Tokens are split on single spaces: the command name, then its arguments. For example,
		// 'WaitTime 1.5', or 'SetTrue Open 2' with the parameter name first and then the target
		// index.
		commandParams = command.Split(' ');
		if(commandParams[0] == "Actor")
		{
			currentActor = int.Parse(commandParams[1]);
		}
		else if(commandParams[0] == "Move")
		{
			helpers[currentActor].SetTarget(targets[int.Parse(commandParams[1])].transform.position);
		}
		else if(commandParams[0] == "WaitTime")
		{
			currentState = CommanderState.WaitTime;
			// Invariant culture makes '1.5' parse the same under every device locale.
			timer.Set(0, 1, float.Parse(commandParams[1], CultureInfo.InvariantCulture));
			timer.Start();
		}
		else if(commandParams[0] == "WaitState")
		{
			currentState = CommanderState.WaitState;
			// Hashes the full path 'Base Layer.<name>' to compare with nameHash, so 'WaitState
			// Idle 2' waits on Base Layer.Idle with a timer of 2.
			waitStateId = Animator.StringToHash("Base Layer." + commandParams[1]);
			timer.Set(0, 1, float.Parse(commandParams[2], CultureInfo.InvariantCulture));
		}
		else if(commandParams[0] == "WaitTouch")
		{
			currentState = CommanderState.WaitTouch;
		}
		else if(commandParams[0] == "Enable")
		{
			targets[int.Parse(commandParams[1])].SetActive(true);
		}
		else if(commandParams[0] == "Disable")
		{
			targets[int.Parse(commandParams[1])].SetActive(false);
		}
		else if(commandParams[0] == "Say")
		{
			// Only the single token after Say is shown, on every label. The avatar pair matching
			// the current actor is shown and the others are hidden, so avatarsBottom needs at
			// least as many entries as avatarsTop.
			for(int i = 0; i < labels.Length; i++)
			{
			labels[i].Text = commandParams[1];
			}
			
			for(int i = 0; i < avatarsTop.Length; i++)
			{
				if(i == currentActor)
				{
				avatarsTop[i].SetActive(true);
				avatarsBottom[i].SetActive(true);
				}
				else
				{
				avatarsTop[i].SetActive(false);
				avatarsBottom[i].SetActive(false);
				}	
			}
		}
		else if(commandParams[0] == "Run")
		{
			helpers[currentActor].Run();
		}
		else if(commandParams[0] == "Walk")
		{
			helpers[currentActor].Walk();
		}
		else if(commandParams[0] == "CameraFollow")
		{
			parallaxCamera.specialTarget = targets[int.Parse(commandParams[1])];
		}
		else if(commandParams[0] == "CameraClear")
		{
			parallaxCamera.specialTarget = null;
		}
		else if(commandParams[0] == "Play")
		{
			SoundManager.PlayConnection(commandParams[1]);
		}
		else if(commandParams[0] == "PlayFX")
		{
			SoundManager.PlaySFX(SoundManager.Load(commandParams[1]));
		}
		else if(commandParams[0] == "StopMusic")
		{
			SoundManager.StopMusic();
		}
		else if(commandParams[0] == "LoadScene")
		{
            scene = commandParams[1];
            // The scene loads from the fade's callback. The state stays ProcessCommand, so the
            // following commands keep running during the fade.
            CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, LoadScene);
		}
		else if(commandParams[0] == "SetTrue")
		{
			Animator otherAnimator = targets[int.Parse(commandParams[2])].GetComponent<Animator>();
			otherAnimator.SetBool(commandParams[1], true);
		}
		else if(commandParams[0] == "SetFalse")
		{
			Animator otherAnimator = targets[int.Parse(commandParams[2])].GetComponent<Animator>();
			otherAnimator.SetBool(commandParams[1], false);
		}
		else if(commandParams[0] == "Trigger")
		{
			Animator me = animators[currentActor];
			me.SetTrigger(commandParams[1]);
		}
		else if(commandParams[0] == "SetTrigger")
		{
			Animator otherAnimator = targets[int.Parse(commandParams[2])].GetComponent<Animator>();
			otherAnimator.SetTrigger(commandParams[1]);
		}
		else if(commandParams[0] == "SetGameState")
		{
			GameManager.Instance.gameState = commandParams[1];
		}
		else if(commandParams[0] == "AllowInput")
		{
			GameManager.Instance.players.allowInput = true;
		}
		else if(commandParams[0] == "DisableInput")
		{
			GameManager.Instance.players.allowInput = false;
		}
		else if(commandParams[0] == "AllowMove")
		{
			GameManager.Instance.players.movePlayer = true;
		}
		else if(commandParams[0] == "DisableMove")
		{
			GameManager.Instance.players.movePlayer = false;
		}
		else if(commandParams[0] == "Align")
		{
			MecanimPositionFix mecanimFixer = actors[currentActor].GetComponent<MecanimPositionFix>();
			mecanimFixer.AlignZ(targets[int.Parse(commandParams[1])].transform.position.z);
		}
		else if(commandParams[0] == "REM")
		{
			// REM and empty lines do nothing; unrecognized command names also fall through with no
			// effect.
			currentState = CommanderState.ProcessCommand;
		}
		else if(commandParams[0] == "FadeToBlack")
		{
            CameraFade.StartAlphaFade(Color.black, false, 1f, 0.0f);
		}
		else if(commandParams[0] == "FadeFromBlack")
		{
            CameraFade.StartAlphaFade(Color.black, true, 1f, 0.0f);
		}
		else if(commandParams[0] == "HALT")
		{
			// Disabling the component stops Update. Because the index is reset and the state is
			// still ProcessCommand, enabling it again reruns the script from the first command.
			currentCommand = -1;
			enabled = false;
		}
		else if(commandParams[0] == "HALT2")
		{
			currentCommand = -1;
			enabled = false;
			// Also deactivates the whole object.
			gameObject.SetActive(false);
		}
		else if(commandParams[0] == string.Empty)
		{
			currentState = CommanderState.ProcessCommand;
		}
	}

    private void LoadScene()
    {
        // Uses the scene name stored by the last LoadScene command.
        Application.LoadLevel(scene);
    }
	}
}
