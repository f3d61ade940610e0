/*
 * Covers the enemy behaviours and both lasers by building small scenes around a player from Level.
 * Alien, Boss, Robot and Beam each assemble one actor from plain components and wire its target to
 * the player before the first frame. Each test then moves actors by hand, steps frames or seconds,
 * and reads Animator parameters, object activity, line end points or the player's IsDead. Some
 * flows are split across calls: Shootable.Hit leads to Mantis.hits and death, a disabled jail
 * Commander gets started by RobotPatrol, and DeadAliens watches its aliens list.
 */
using Game;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

/// <summary>Alien, patrol robot, the player's laser, mantis boss.</summary>
public class EnemyTests : SceneTest
{
    /// <summary>
    /// Tagged "Enemy" with a tap gesture, so it can be both a laser target and a tap target. The
    /// spit particles are a child of the alien.
    /// </summary>
    Alien3Mind Alien(GameObject player, float x)
    {
        GameObject alien = Make("Alien", x, 0f, 0f, "Enemy");
        alien.AddComponent<Animator>().SetFloat("Height", 2f);
        alien.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        alien.AddComponent<TapGesture>();
        Alien3Mind mind = alien.AddComponent<Alien3Mind>();
        mind.target = player;
        mind.particles = Make("Spit", parent: alien).AddComponent<ParticleSystem>();
        return mind;
    }

    /// <summary>
    /// Tagged "Boss". Both arms carry Kill and sit above the body at x ± 1. Shootable is wired to
    /// both the mantis and the player's helper, so a tap or laser hit can reach the boss.
    /// </summary>
    Mantis Boss(GameObject player, float x)
    {
        GameObject body = Make("Mantis", x, 0f, 0f, "Boss");
        body.AddComponent<Animator>();
        Box(body, 1f, 2f).center = new Vector3(0f, 1f, 0f);
        Mantis mantis = body.AddComponent<Mantis>();
        mantis.target = player;
        mantis.head = Make("Head", x, 3f, parent: body);
        GameObject armL = Make("ArmL", x - 1f, 4f, parent: body), armR = Make("ArmR", x + 1f, 4f, parent: body);
        Box(armL, 0.5f, 0.5f, 1f, true);
        Box(armR, 0.5f, 0.5f, 1f, true);
        mantis.armL = armL.AddComponent<Kill>();
        mantis.armR = armR.AddComponent<Kill>();
        body.AddComponent<TapGesture>();
        Shootable shootable = body.AddComponent<Shootable>();
        shootable.mantis = mantis;
        shootable.player = player.GetComponent<ActorInput2DHelper>();
        return mantis;
    }

    [Fact]
    public void AlienGuardsWalksItsPathChasesAndKillsOnContact()
    {
        GameObject player = Player();
        Level(player);
        Alien3Mind alien = Alien(player, 10f);
        // The guard point at 5 and the path point at 8 both lie between the player at 0 and the
        // alien at 10.
        alien.guardPosition = Make("Guard", 5f);
        alien.path = Make("Path", 8f);
        Frames();
        Assert.Equal(0.1f, Direction(alien.gameObject), 3);
        CharacterController controller = alien.GetComponent<CharacterController>();
        controller.Move(new Vector3(0f, 3f, 0f));
        Seconds(1.5f);
        controller.Move(new Vector3(0f, 3f, 0f));
        Frames();
        Assert.True(alien.transform.position.y > 2.95f);
        controller.Move(new Vector3(0f, -3f, 0f));
        // With the player moved onto the guard point, the alien is expected to turn and chase.
        player.transform.position = new Vector3(5f, 0f, 0f);
        Frames();
        Assert.Equal(-2f, Direction(alien.gameObject), 3);
        alien.transform.position = new Vector3(8f, 0f, 0f);
        Frames(2);
        Assert.Equal(-3f, Direction(alien.gameObject), 3);
        // Half a unit from the player at x = 5 is close enough to set Attack. The kill is only
        // expected after a delay, so the first IsDead check must still be false.
        alien.transform.position = new Vector3(5.5f, 0f, 0f);
        Frames();
        Assert.True(Param(alien.gameObject, "Attack"));
        Assert.False(player.GetComponent<ActorInput2DHelper>().IsDead());
        Seconds(0.6f);
        Assert.True(player.GetComponent<ActorInput2DHelper>().IsDead());
    }

    [Fact]
    public void TappingAnAlienMakesThePlayerShootAndTheExitOpensWhenAllAliensAreDead()
    {
        GameObject player = Player();
        Level(player);
        player.GetComponent<Animator>().Play("Idle");
        Alien3Mind alien = Alien(player, 6f);
        DeadAliens dead = Make("DeadAliens").AddComponent<DeadAliens>();
        dead.aliens = new[] { alien };
        dead.exit = Make("Exit", 50f).AddComponent<ExitArea>();
        Frames();
        Assert.False(dead.exit.gameObject.activeSelf);
        // Tapping an alien is expected to set the player's ShotFront right away, with no frame
        // step in between.
        Tap(alien.GetComponent<TapGesture>());
        Assert.True(Param(player, "ShotFront"));
        // Killing the only alien in dead.aliens should disable its collider and activate the exit
        // on the next frame.
        alien.Die();
        Frames();
        Assert.True(alien.IsDead() && Param(alien.gameObject, "Die"));
        Assert.False(alien.collider.enabled);
        Assert.True(dead.exit.gameObject.activeSelf);
    }

    /// <summary>
    /// The patrol runs between x = -5 and x = 3. jailX places jail 1 so that each test can either
    /// keep it far away or put it right at the robot.
    /// </summary>
    RobotPatrol Robot(GameObject player, float jailX)
    {
        GameObject robot = Make("Robot");
        robot.AddComponent<Animator>().Play("Robot_Move");
        RobotPatrol patrol = robot.AddComponent<RobotPatrol>();
        patrol.guardPointStart = Make("GuardStart", -5f);
        patrol.guardPointEnd = Make("GuardEnd", 3f);
        patrol.jail1Position = Make("Jail1Position", jailX);
        patrol.jail2Position = Make("Jail2Position", -30f);
        patrol.jail1 = Make("Jail1");
        patrol.jail2 = Make("Jail2");
        patrol.jail1.AddComponent<Animator>();
        patrol.jail2.AddComponent<Animator>();
        patrol.laser = Make("Laser", 0f, 1f, parent: robot, active: false);
        patrol.energy = Make("Energy", parent: robot, active: false);
        patrol.target = player;
        return patrol;
    }

    [Fact]
    public void RobotPatrolsChargesAndFiresAtAPlayerAheadAndKillsOnContact()
    {
        GameObject player = Player(x: -10f);
        Level(player);
        RobotPatrol robot = Robot(player, -20f);
        Animator animator = robot.GetComponent<Animator>();
        // x = 4 lies past the guard end at 3, and x = -6 lies past the start at -5. Each should
        // set Turn, so the trigger is reset between the two checks.
        robot.transform.position = new Vector3(4f, 0f, 0f);
        Frames();
        Assert.True(Param(robot.gameObject, "Turn"));
        animator.ResetTrigger("Turn");
        robot.transform.position = new Vector3(-6f, 0f, 0f);
        Frames();
        Assert.True(Param(robot.gameObject, "Turn"));
        // The player at -10 is not ahead of the robot, so Turn alone is set and Attack stays
        // false.
        Assert.False(Param(robot.gameObject, "Attack"));

        robot.transform.position = Vector3.zero;
        player.transform.position = new Vector3(2f, 0f, 0f);
        Frames();
        Assert.True(Param(robot.gameObject, "Attack"));
        // The charge starts only once the Animator is in the Attack state.
        animator.Play("Attack");
        Frames();
        Assert.True(robot.energy.activeSelf);
        Assert.Equal("Acumulation", SoundManager.Effects.clip.name);
        // After 3.6 seconds the energy has given way to the laser. 0.9 seconds later the laser is
        // off again.
        Seconds(3.6f);
        Assert.True(robot.laser.activeSelf && !robot.energy.activeSelf);
        Seconds(0.9f);
        Assert.False(robot.laser.activeSelf);

        // At half a unit from the robot, the player triggers Spin, and the contact kill follows
        // within 0.8 seconds.
        player.transform.position = new Vector3(0.5f, 0f, 0f);
        Frames();
        Assert.True(Param(robot.gameObject, "Spin"));
        Seconds(0.8f);
        Assert.True(player.GetComponent<ActorInput2DHelper>().IsDead());
    }

    [Fact]
    public void RobotEntersAnOpenJailPatrolsThereThenLeavesAndClosesIt()
    {
        GameObject player = Player(x: -50f);
        Level(player);
        // Jail 1 sits at x = 0.05, right by the robot at x = 0, and starts open, so the robot
        // enters it on the first frame and moves to z = 2.5.
        RobotPatrol robot = Robot(player, 0.05f);
        robot.jail1.GetComponent<Animator>().Play("Open");
        robot.jail1.GetComponent<Animator>().SetBool("Open", true);
        robot.jail1Commander = Make("Jail1Commander").AddComponent<Commander>();
        robot.jail1Commander.actors = new GameObject[0];
        robot.jail1Commander.targets = new[] { robot.jail1 };
        robot.jail1Commander.commands = new[] { "SetFalse Open 0" };
        // The jail commander starts disabled. Jail 1's Open later turning false shows that the
        // robot started it after leaving.
        robot.jail1Commander.enabled = false;
        Frames();
        Assert.True(Param(robot.gameObject, "InLeft"));
        Assert.Equal(2.5f, robot.transform.position.z);
        // x = 0.9 and -0.9 are the robot patrolling inside the jail. x = 0.02 brings it back
        // beside the jail position, where it leaves and returns to z = 0.
        foreach (float x in new[] { 0.9f, -0.9f, 0.02f }) {
            robot.transform.position = new Vector3(x, 0f, 2.5f);
            Frames();
        }
        Assert.Equal(0f, robot.transform.position.z);
        Frames();
        Assert.False(Param(robot.jail1, "Open"));
    }

    /// <summary>A laser beam at (0, 1) pointing along +x.</summary>
    LineRenderer Beam<T>() where T : Component
    {
        // A rotation of 90° about y turns the beam's forward +z axis to world +x. The tests then
        // read the far end's z as the distance travelled along the beam.
        GameObject beam = Make("Beam", 0f, 1f);
        beam.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        beam.AddComponent<T>();
        return beam.AddComponent<LineRenderer>();
    }

    [Fact]
    public void RobotLaserStopsAtTheFirstThingHitAndKillsAPlayer()
    {
        GameObject player = Player(x: 6f);
        Level(player);
        GameObject crate = Make("Crate", 3f, 1f);
        Box(crate, 1f, 1f);
        LineRenderer line = Beam<RobotLaser>();
        Frames();
        // The crate is centred at x = 3, and the asserted end at 2.5 lies half a unit before that
        // centre.
        Assert.Equal(2.5f, line.GetPosition(1).z, 3);
        Assert.False(player.GetComponent<ActorInput2DHelper>().IsDead());
        // With the crate gone, the beam is expected to reach the player at x = 6 and end at 5.5.
        Object.Destroy(crate);
        Frames();
        Assert.Equal(5.5f, line.GetPosition(1).z, 3);
        Assert.True(player.GetComponent<ActorInput2DHelper>().IsDead());
    }

    [Fact]
    public void PlayerLaserStopsAtTheFirstHitKillsAnEnemyOnceAndHitsABoss()
    {
        GameObject player = Player();
        Level(player);
        Alien3Mind alien = Alien(player, 4f);
        Mantis mantis = Boss(player, 6f);
        LineRenderer line = Beam<JackLaser>();
        Frames();
        // The alien at x = 4 is hit first, so the line ends at 3.5 and the alien dies on the first
        // frame.
        Assert.Equal(3.5f, line.GetPosition(1).z, 3);
        Assert.True(alien.IsDead());
        // After ten more frames, the beam is expected to pass the dead alien, which now has z 1.5,
        // and stop at the mantis at x = 6, having hit it along the way.
        Frames(10);
        Assert.Equal(5.5f, line.GetPosition(1).z, 3);
        Assert.Equal(1.5f, alien.transform.position.z, 3);
        Assert.Equal(2, mantis.hits);
    }

    [Fact]
    public void MantisAttacksWhenAlignedTakesAHitEveryThreeSecondsAtMostAndDiesOpeningTheExit()
    {
        GameObject player = Player();
        Level(player);
        ActorInput2DHelper helper = player.GetComponent<ActorInput2DHelper>();
        // At x = 0.8 the boss counts as aligned with the player at 0, so Attack1 is set on the
        // first frame.
        Mantis mantis = Boss(player, 0.8f);
        EnableExit exit = Make("ExitWall").AddComponent<EnableExit>();
        exit.mantis = mantis;
        Shootable shootable = mantis.GetComponent<Shootable>();
        Frames();
        Assert.True(Param(mantis.gameObject, "Attack1"));
        Assert.False(Param(mantis.gameObject, "Attack2"));
        // After Down, the test expects Attack2 within 2.1 seconds.
        helper.Down();
        Seconds(2.1f);
        Assert.True(Param(mantis.gameObject, "Attack2"));

        // In each round, only the first of two back-to-back hits should count, because each round
        // waits 3.1 seconds, just over the three-second limit.
        for (int i = 0; i < 3; i++) {
            shootable.Hit();
            shootable.Hit();
            Seconds(3.1f);
        }
        // After three rounds the boss must still be alive with hits at 0 and the exit still tagged
        // "Wall". The next Hit is the one that kills it.
        Assert.Equal(0, mantis.hits);
        Assert.False(mantis.IsDeath());
        Assert.Equal("Wall", exit.tag);
        shootable.Hit();
        Frames();
        Assert.True(mantis.IsDeath() && Param(mantis.gameObject, "Die"));
        Assert.False(mantis.armL.gameObject.activeSelf || mantis.armR.gameObject.activeSelf || mantis.head.activeSelf);
        Assert.Equal("PlatformTall", exit.tag);
    }

    [Fact]
    public void MantisArmsKillOnContact()
    {
        GameObject player = Player();
        Level(player);
        Mantis mantis = Boss(player, 5f);
        Frames();
        // Moving the arm onto the player's body height at x = 0 is enough for its Kill to end the
        // player.
        mantis.armL.transform.position = new Vector3(0f, 1f, 0f);
        Frames();
        Assert.True(player.GetComponent<ActorInput2DHelper>().IsDead());
    }
}
