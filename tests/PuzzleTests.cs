/*
 * Tests for the keypad, the wave puzzle, the context action button and the tutorial hint, each
 * built as a small scene on SceneTest. Every helper and test sets all fields on objects from Make
 * before the first Frames call, because Make leaves them inactive until then and Frames wakes
 * them. Input goes in only through Tap, which drives a gesture to Recognized and back to Possible.
 * Results are read from object active flags, component enabled flags, animator bools and transform
 * scales.
 */
using System.Linq;
using Game;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

/// <summary>Keypad, wave puzzle, context action button, tutorial hints.</summary>
public class PuzzleTests : SceneTest
{
    /// <summary>
    /// Nine objects named name0 to name8, so a symbol index 0 to 8 is also its array index, which
    /// is why the tests wrap a symbol with % 9.
    /// </summary>
    GameObject[] Symbols(string name) { return Enumerable.Range(0, 9).Select(i => Make(name + i)).ToArray(); }

    /// <summary>
    /// Wires a calculator to a roulette that shows the code to enter, each with three nine-symbol
    /// display rows, plus the error, ok, GUI and panel objects the tests check.
    /// </summary>
    Calculator Keypad()
    {
        CharacterRoulette roulette = Make("Roulette").AddComponent<CharacterRoulette>();
        roulette.characters1 = Symbols("Code1_");
        roulette.characters2 = Symbols("Code2_");
        roulette.characters3 = Symbols("Code3_");
        Calculator calc = Make("Calculator").AddComponent<Calculator>();
        calc.pass = roulette;
        calc.characters1 = Symbols("Key1_");
        calc.characters2 = Symbols("Key2_");
        calc.characters3 = Symbols("Key3_");
        calc.backgroundError = Make("Error");
        calc.backgroundOk = Make("Ok");
        calc.calcGUI = Make("GUI");
        calc.calcPanel = Make("Panel");
        return calc;
    }

    /// <summary>
    /// Each symbol gets a fresh key object. Frames runs before Tap so that key is woken, and the
    /// last Frames lets the calculator react to the final press.
    /// </summary>
    void Press(Calculator calc, params int[] symbols)
    {
        foreach (int symbol in symbols) {
            GameObject key = Make("Key");
            key.AddComponent<TapGesture>();
            CalculatorButton button = key.AddComponent<CalculatorButton>();
            button.calc = calc;
            button.nchar = symbol;
            Frames();
            Tap(key.GetComponent<TapGesture>());
        }
        Frames();
    }

    /// <summary>
    /// An empty, disabled Commander, so a test can tell it was started by its enabled flag turning
    /// true.
    /// </summary>
    static Commander Cutscene(GameObject go)
    {
        Commander commander = go.AddComponent<Commander>();
        commander.actors = new GameObject[0];
        commander.commands = new string[0];
        commander.enabled = false;
        return commander;
    }

    [Fact]
    public void KeypadAcceptsTheRouletteCodeAndResetsASecondAfterAWrongOne()
    {
        PlayerInput input = Level(Player());
        input.movePlayer = false;
        Calculator calc = Keypad();
        Frames();
        CharacterRoulette roulette = calc.pass;
        int[] code = { roulette.character1, roulette.character2, roulette.character3 };
        // The three code symbols must differ, and the roulette's second row shows only the symbol
        // for code[1].
        Assert.Equal(3, code.Distinct().Count());
        Assert.Equal(new[] { roulette.characters2[code[1]] }, roulette.characters2.Where(c => c.activeSelf));

        // The third press is wrong, for example 8 becomes (8 + 1) % 9 = 0. The fourth press, the
        // right symbol, is expected not to replace the wrong one shown.
        Press(calc, code[0], code[1], (code[2] + 1) % 9, code[2]);
        Assert.True(calc.backgroundError.activeSelf);
        Assert.True(calc.characters3[(code[2] + 1) % 9].activeSelf);
        // At the 0.02 s frame time, 1.1 seconds rounds to 55 frames, just past the one-second
        // reset.
        Seconds(1.1f);
        Assert.False(calc.backgroundError.activeSelf || calc.characters1.Any(c => c.activeSelf));

        Press(calc, code);
        Assert.True(calc.backgroundOk.activeSelf);
        Seconds(1.1f);
        Assert.Equal("TheGood", GameManager.Instance.gameState);
        Assert.True(input.movePlayer);
        Assert.False(calc.calcPanel.activeSelf || calc.calcGUI.activeSelf);
    }

    [Fact]
    public void ClosingTheKeypadResetsItAndLetsThePlayerMove()
    {
        PlayerInput input = Level(Player());
        input.movePlayer = false;
        Calculator calc = Keypad();
        GameObject close = Make("Close");
        close.AddComponent<TapGesture>();
        CalculatorClose closer = close.AddComponent<CalculatorClose>();
        closer.calc = calc;
        closer.calcPanel = calc.calcPanel;
        closer.calcGUI = calc.calcGUI;
        // Symbol 4 lights characters1[4], so the later check shows the close button cleared the
        // entry.
        Press(calc, 4);
        Tap(close.GetComponent<TapGesture>());
        Frames();
        Assert.False(calc.characters1[4].activeSelf || calc.calcGUI.activeSelf);
        // Closing hides the GUI but leaves the panel active.
        Assert.True(input.movePlayer && calc.calcPanel.activeSelf);
    }

    [Fact]
    public void WaveButtonsResizeTheWaveInsideItsRangesAndTheRightSizeOpensTheDoor()
    {
        PlayerInput input = Level(Player());
        input.movePlayer = false;
        GameObject wave = Make("Wave");
        // The wave starts at z 0.6 and x 1. Both ranges below are 0.5 to 1.5.
        wave.transform.localScale = new Vector3(1f, 1f, 0.6f);
        GameObject door = Make("Door");
        door.AddComponent<Animator>();
        PassGranted pass = Make("Pass").AddComponent<PassGranted>();
        pass.signal = wave;
        pass.door = door;
        GameObject panel = Make("Panel");
        pass.disableObjects = new[] { panel };
        Frames();
        // The two z+ taps taking z from 0.6 to 1 imply a 0.2 step. With that step, x goes 0.8 and
        // 0.6, stays at 0.6 because 0.4 is out of range, then goes 0.8 and 1.
        foreach (string step in new[] { "z+", "z+", "x-", "x-", "x-", "x+", "x+" }) {
            GameObject key = Make("WaveKey");
            key.AddComponent<TapGesture>();
            WaveButton button = key.AddComponent<WaveButton>();
            button.wave = wave;
            button.xAxis = step[0] == 'x';
            button.increase = step[1] == '+';
            button.xRange = button.yRange = new Vector2(0.5f, 1.5f);
            Frames();
            Tap(key.GetComponent<TapGesture>());
            Frames();
        }
        Assert.Equal(1f, wave.transform.localScale.z, 3);
        Assert.Equal(1f, wave.transform.localScale.x, 3);
        // Scale 1 by 1 alone is not the size that opens the door.
        Assert.False(Param(door, "Open"));
        // A button on the wave itself, with default axis and direction, and its x range capped at
        // 1.3.
        WaveButton wider = wave.AddComponent<TapGesture>().gameObject.AddComponent<WaveButton>();
        wider.wave = wave;
        wider.xRange = new Vector2(0.5f, 1.3f);
        Frames();
        Tap(wider.GetComponent<TapGesture>());
        Frames();
        Assert.True(Param(door, "Open") && input.movePlayer);
        Assert.False(panel.activeSelf || pass.gameObject.activeSelf);
        // No Frames follows this tap, so the scale change must happen within the tap. The 1.2
        // check shows a step that would pass 1.3 leaves x unchanged.
        Tap(wider.GetComponent<TapGesture>());
        Assert.Equal(1.2f, wave.transform.localScale.x, 3);
    }

    ActionButton Button(GameObject player, GameObject door, float x)
    {
        // A trigger box with a renderer at (x, 1), so the tests can read whether the button is
        // shown and tappable.
        GameObject button = Make("Button", x, 1f);
        button.AddComponent<Renderer>();
        Box(button, 1f, 1f, 1f, true);
        button.AddComponent<TapGesture>();
        ActionButton action = button.AddComponent<ActionButton>();
        action.target = player;
        action.actionObject = door;
        action.action = "Open";
        return action;
    }

    [Fact]
    public void ActionButtonShowsInRangeAndTogglesItsActionOnce()
    {
        GameObject player = Player();
        Level(player);
        Animator animator = player.GetComponent<Animator>();
        animator.Play("Idle");
        GameObject door = Make("Door");
        door.AddComponent<Animator>();
        ActionButton action = Button(player, door, 5f);
        GameObject button = action.gameObject;
        // The button stands at x 5. The player at x 0 is 5 away, outside 2, and is then moved to x
        // 4, 1 away.
        action.distanceX = 2f;
        action.oneShot = true;
        action.perform = Cutscene(Make("Perform"));
        Frames();
        Assert.False(action.renderer.enabled);
        player.transform.position = new Vector3(4f, 0f, 0f);
        Frames();
        Assert.True(action.renderer.enabled && action.collider.enabled);
        // The Down animator state hides the button even in range, and a tap while it is hidden
        // does not open the door.
        animator.Play("Down");
        Frames();
        Assert.False(action.renderer.enabled);
        Tap(button.GetComponent<TapGesture>());
        Assert.False(Param(door, "Open"));
        animator.Play("Idle");
        Frames();
        Tap(button.GetComponent<TapGesture>());
        Frames();
        Assert.True(Param(door, "Open") && action.perform.enabled);
        // Being one-shot, the button stays hidden after it has acted.
        Assert.False(action.renderer.enabled);
    }

    [Fact]
    public void ActionButtonConditionChoosesBetweenPerformAndCancel()
    {
        GameObject player = Player();
        Level(player);
        player.GetComponent<Animator>().Play("Idle");
        GameObject door = Make("Door"), power = Make("Power");
        door.AddComponent<Animator>();
        power.AddComponent<Animator>();
        ActionButton action = Button(player, door, 0f);
        GameObject button = action.gameObject;
        action.useRange = false;
        action.conditionObject = power;
        action.conditionState = "On";
        action.perform = Cutscene(Make("Perform"));
        action.cancel = Cutscene(Make("Cancel"));
        // Tapping a button with no target must not open the door.
        ActionButton targetless = Button(null, door, 3f);
        targetless.useRange = false;
        Frames();
        Tap(targetless.GetComponent<TapGesture>());
        Tap(button.GetComponent<TapGesture>());
        // With the condition object's On bool still false, the tap starts the cancel cutscene
        // instead of the action.
        Assert.True(action.cancel.enabled);
        Assert.False(action.perform.enabled || Param(door, "Open"));
        power.GetComponent<Animator>().SetBool("On", true);
        // Once On is true, the first tap sets Open and starts perform. The second toggles Open
        // back off.
        Tap(button.GetComponent<TapGesture>());
        Tap(button.GetComponent<TapGesture>());
        Assert.True(action.perform.enabled);
        Assert.False(Param(door, "Open"));
    }

    [Fact]
    public void TutorialHintShowsWhileThePlayerIsInsideInTheRightStateUntilItPasses()
    {
        GameObject player = Player(x: -10f);
        Level(player);
        Animator animator = player.GetComponent<Animator>();
        animator.Play("Idle");
        GameObject hint = Make("Hint", active: false);
        TutorialArea area = Make("Area").AddComponent<TutorialArea>();
        // A 4-unit area at the origin. The player starts at x -10, outside it, then moves to the
        // origin, inside it.
        area.transform.localScale = new Vector3(4f, 4f, 4f);
        area.playerState = "Idle";
        area.passState = "Roll";
        area.tutorial = hint;
        Frames();
        Assert.False(hint.activeSelf);
        player.transform.position = Vector3.zero;
        Frames();
        Assert.True(hint.activeSelf);
        animator.Play("Roll");
        // Two frames in the pass state complete the hint, so it stays off even when the player
        // returns to Idle inside the area.
        Frames(2);
        animator.Play("Idle");
        Frames();
        Assert.False(hint.activeSelf);
    }
}
