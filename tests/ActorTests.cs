using Game;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

/// <summary>Touch input, two players, camera, the character's plane, actions, ledges, companion.</summary>
public class ActorTests : SceneTest
{
    GameObject CameraRig()
    {
        BoxCollider world = Box(Make("WorldLimits"), 60f, 20f);
        world.enabled = false;
        GameObject rig = Make("Camera", 0f, 0f, -10f);
        rig.AddComponent<Camera>();
        rig.AddComponent<CameraTap>();
        rig.AddComponent<CameraPan>().worldLimits = world;
        return rig;
    }

    [Fact]
    public void TapsSetTheTargetAndRunSwipesRollCrouchAndStand()
    {
        GameObject player = Player();
        PlayerInput input = Level(player);
        GameObject rig = CameraRig();
        TapGesture tap = rig.GetComponent<TapGesture>();
        PanGesture pan = rig.GetComponent<PanGesture>();
        Seconds(0.5f);
        Tap(tap, 960f, 360f);
        Frames();
        Assert.Equal(4.44f, Direction(player), 2);
        Assert.False(Param(player, "Run"));
        Frames(5);
        Tap(tap, 960f, 360f);
        Assert.True(Param(player, "Run"));

        Swipe(pan, 3f, 0f);
        Assert.True(Param(player, "Roll"));
        Swipe(pan, 0f, -3f);
        Assert.True(Param(player, "Down"));
        GameObject wall = Make("Wall", 0f, 2.5f, 0f, "Wall");
        Box(wall, 1f, 1f);
        Frames();
        Swipe(pan, 0f, 3f);
        Assert.True(Param(player, "Down"));
        Object.Destroy(wall);
        Swipe(pan, 0f, 3f);
        Assert.False(Param(player, "Down"));

        input.movePlayer = false;
        Frames(20);
        Tap(tap, 320f, 360f);
        input.allowInput = false;
        Swipe(pan, 0f, -3f);
        Frames();
        Assert.True(Direction(player) > 0f);
        Assert.False(Param(player, "Down"));
    }

    [Fact]
    public void InputGoesToTheChosenPlayer()
    {
        GameObject jack = Player(), susan = Player("Susan", x: 2f);
        PlayerInput input = Level(jack, susan);
        Frames();
        input.SetTarget(new Vector3(5f, 0f, 0f));
        input.ChangeActivePlayer();
        input.SetTarget(new Vector3(-4f, 0f, 0f));
        input.Run();
        Frames();
        Assert.Equal(5f, Direction(jack), 3);
        Assert.Equal(-6f, Direction(susan), 3);
        Assert.True(Param(susan, "Run") && !Param(jack, "Run"));
        input.ActiveMainPlayer();
        Assert.Same(jack, input.GetActivePlayer());
        input.ActiveSecondaryPlayer();
        Assert.Same(susan, input.GetActivePlayer());
        input.ChangeActivePlayer();
        Assert.Same(jack, input.GetActivePlayer());
    }

    [Fact]
    public void CameraFollowsPansWhenAllowedAndNeverShowsOutsideTheWorld()
    {
        GameObject player = Player(x: 6f);
        PlayerInput input = Level(player);
        GameObject rig = CameraRig();
        CameraPan cameraPan = rig.GetComponent<CameraPan>();
        PanGesture pan = rig.GetComponent<PanGesture>();
        Seconds(5f);
        // Steps under 0.01 units are dropped, so the follow settles a little short.
        Assert.InRange(rig.transform.position.x, 5.5f, 6f);
        player.transform.position = new Vector3(29f, 0f, 0f);
        Seconds(5f);
        Assert.Equal(30f - 5f * 1280f / 720f, rig.transform.position.x, 2);

        pan.LocalDeltaPosition = new Vector3(5f, 0f, 0f);
        pan.SetState(Gesture.GestureState.Began);
        Assert.Equal(21.1f, rig.transform.position.x, 1);
        cameraPan.allowCameraPan = true;
        pan.SetState(Gesture.GestureState.Changed);
        Seconds(2f);
        Assert.True(rig.transform.position.x < 0f);
        Seconds(5f);
        Assert.Equal(21.1f, rig.transform.position.x, 1);

        cameraPan.specialTarget = Make("Target", -5f);
        Seconds(5f);
        Assert.InRange(rig.transform.position.x, -5f, -4.5f);

        cameraPan.specialTarget = null;
        input.ActiveSecondaryPlayer();
        input.allowInput = false;
        pan.SetState(Gesture.GestureState.Began);
        Frames();
    }

    [Fact]
    public void CharacterStaysOnItsPlaneFacesTheGridAndFallsUnderGravity()
    {
        GameObject player = Player(y: 3f);
        Level(player);
        Animator animator = player.GetComponent<Animator>();
        CharacterController controller = player.GetComponent<CharacterController>();
        Frames();
        player.transform.position = new Vector3(0f, 3f, 4f);
        player.transform.eulerAngles = new Vector3(0f, 100f, 0f);
        animator.Play("Walk", "Grid");
        animator.SetFloat("Height", 1.2f);
        Frames();
        Assert.Equal(0f, player.transform.position.z);
        Assert.Equal(90f, player.transform.eulerAngles.y, 3);
        Assert.Equal(0.6f, controller.center.y, 3);
        Assert.True(Param(player, "Fall"));
        player.transform.eulerAngles = new Vector3(0f, 200f, 0f);
        animator.SetFloat("Height", 2f);
        Seconds(1.5f);
        Assert.Equal(270f, player.transform.eulerAngles.y, 3);
        Assert.Equal(0f, player.transform.position.y, 2);
        Assert.True(controller.isGrounded && Param(player, "LandTall"));
        controller.Move(new Vector3(0f, 3f, 0f));
        Frames();
        Assert.True(player.transform.position.y > 2.95f);
        controller.Move(new Vector3(0f, -3f, 0f));
        player.GetComponent<MecanimPositionFix>().AlignZ(2f);
        Frames();
        Assert.Equal(2f, player.transform.position.z);
    }

    [Fact]
    public void ControllerStopsAtAWallClimbsAPlatformEdgeAndRidesAPlatform()
    {
        GameObject player = Player();
        Level(player);
        CharacterController controller = player.GetComponent<CharacterController>();
        ActorInput2DHelper helper = player.GetComponent<ActorInput2DHelper>();
        helper.sensors = new[] { Make("Sensor", 0.8f, 1f, parent: player) };
        Box(Make("Wall", -2f, 1f, 0f, "Wall"), 1f, 2f);
        Box(Make("Platform", 2f, 0.5f, 0f, "Platform"), 1f, 1f);
        GameObject lift = Make("Lift", 20f, 2f);
        Box(lift, 2f, 1f);
        Frames(2);
        helper.SetTarget(new Vector3(-5f, 0f, 0f));
        controller.Move(Vector3.left * 2f);
        Frames();
        Assert.Equal(-1f, player.transform.position.x, 3);
        Assert.Equal(0f, Direction(player), 3);
        controller.Move(Vector3.right * 3f);
        Assert.Equal(1f, player.transform.position.x, 3);
        Assert.True(Param(player, "ClimbUp"));

        player.transform.position = new Vector3(20f, 3f, 0f);
        Frames(30);
        Assert.Equal(2.5f, player.transform.position.y, 3);
        controller.Move(Vector3.down * 0.01f);
        lift.transform.position = new Vector3(21f, 2f, 0f);
        Frames();
        Assert.Equal(21f, player.transform.position.x, 3);
    }

    [Fact]
    public void DyingStopsTheShotAndReloadsTheLevelSixSecondsLater()
    {
        string loaded = null;
        Application.LoadLevel("Scn01_01");
        Frames();
        Host.levelBuilder = name => loaded = name;
        GameObject player = Player();
        Level(player);
        ActorInput2DHelper helper = player.GetComponent<ActorInput2DHelper>();
        helper.laser = Make("Laser", parent: player);
        Frames();
        helper.Die();
        helper.Die();
        Assert.True(helper.IsDead() && Param(player, "Die"));
        Assert.False(helper.laser.activeSelf);
        Seconds(5.9f);
        Assert.Null(loaded);
        Seconds(0.2f);
        Assert.Equal("Scn01_01", loaded);
    }

    [Fact]
    public void ShotTurnsTowardTheEnemyThenAimsTopFrontOrBottomByItsAngle()
    {
        GameObject player = Player();
        Level(player);
        ActorInput2DHelper helper = player.GetComponent<ActorInput2DHelper>();
        Animator animator = player.GetComponent<Animator>();
        helper.laser = Make("Laser", parent: player, active: false);
        animator.Play("Idle");
        Frames();
        helper.Shot(new Vector3(-3f, 0f, 0f));
        Frames();
        Assert.Equal(-3f, Direction(player), 3);
        Assert.False(Param(player, "ShotFront"));
        helper.Shot(new Vector3(-3f, 0.5f, 0f));
        Frames();
        helper.Shot(new Vector3(-1f, 3f, 0f));
        Frames();
        helper.Shot(new Vector3(-1f, -3f, 0f));
        Assert.True(Param(player, "ShotFront") && Param(player, "ShotTop") && Param(player, "ShotBot"));

        helper.StartShot();
        Assert.False(helper.laser.activeSelf);
        animator.Play("ShotTop");
        helper.StartShot();
        Assert.True(helper.laser.activeSelf);
        Assert.Equal("LaserRobot", SoundManager.Effects.clip.name);
        helper.StopShot();
        Assert.False(helper.laser.activeSelf);
    }

    [Fact]
    public void BlockTaggedStatesRefuseRollAndNewTargets()
    {
        GameObject player = Player();
        Level(player);
        ActorInput2DHelper helper = player.GetComponent<ActorInput2DHelper>();
        player.GetComponent<Animator>().Play("Climb", "Block");
        Frames();
        helper.Roll();
        helper.SetTarget(new Vector3(5f, 0f, 0f));
        Assert.False(Param(player, "Roll"));
        Assert.Equal(1, helper.GetIntention());
        Assert.Equal(0f, Direction(player));
    }

    [Fact]
    public void LedgeTriggerMakesTheActorMovingIntoItClimbTall()
    {
        GameObject player = Player();
        Level(player);
        ActorInput2DHelper helper = player.GetComponent<ActorInput2DHelper>();
        GameObject detector = Make("ClimbDetector", -0.6f, 1f, parent: player);
        Box(detector, 0.2f, 0.2f, 1f, true);
        detector.AddComponent<ClimbDetector>();
        Box(Make("Ledge", -3f, 1f, 0f, "ClimbRight"), 1f, 1f, 1f, true);
        Frames();
        helper.SetTarget(new Vector3(5f, 4f, 0f));
        player.transform.position = new Vector3(-2f, 0f, 0f);
        Frames();
        Assert.False(Param(player, "ClimbTall"));
        player.transform.position = Vector3.zero;
        Frames();
        helper.SetTarget(new Vector3(-5f, 4f, 0f));
        player.transform.position = new Vector3(-2f, 0f, 0f);
        Frames();
        Assert.True(Param(player, "ClimbTall"));
    }

    [Fact]
    public void CompanionWalksTowardTheTargetStoppingShortAndIdlesBeforeAWall()
    {
        GameObject jack = Player(x: 10f), susan = Player("Susan");
        Level(jack);
        susan.AddComponent<ActorFollow>().target = jack;
        Seconds(3.1f);
        Assert.Equal(9f, Direction(susan), 3);
        Box(Make("Wall", 1f, 1f, 0f, "Wall"), 0.5f, 4f);
        Seconds(3.1f);
        Assert.Equal(0f, Direction(susan), 3);
    }
}
