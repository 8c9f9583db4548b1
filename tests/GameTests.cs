/*
 * Drives the scene through Program.Run with scripted command text and checks both the printed
 * transcript and the scene's components afterwards. Each test first calls Scene.Load, then runs
 * batches of wait, hold, mouse and show commands. Between batches it sets fields such as power,
 * positions or targets directly, so a situation is reached without playing up to it. RuleTests
 * reuses Play, Find and Aim. The tests share static scene state, which is why the assembly
 * attribute turns off parallel test runs.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What a player does, each played from the example's scene through its command loop.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Sends the command text to the loop and returns everything it wrote. Tests rely on the scene
    /// carrying over between calls, so a second Play continues from where the first left off.
    /// </summary>
    internal static string Play(string commands)
    {
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(commands), output);
        return output.ToString();
    }

    /// <summary>
    /// Looks the object up by its scene name, so these tests depend on names such as "Main Camera"
    /// and "Cube 1".
    /// </summary>
    internal static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // Puts the camera at rest that high above the point, looking down at it with the pointer.
    internal static void Aim(Vector3 point, float height)
    {
        Transform camera = Find<Transform>("Main Camera");
        camera.position = point + Vector3.up * height;
        camera.LookAt(point);
        // Clearing the velocity stops the camera from drifting away from the point before the next
        // command runs.
        camera.rigidbody.velocity = Vector3.zero;
    }

    /// <summary>
    /// Fails unless every text appears in the given order.
    /// </summary>
    static void InOrder(string output, params string[] texts)
    {
        int at = 0;
        foreach (string text in texts)
        {
            // The search for each text starts where the previous match began, not where it ended.
            int found = output.IndexOf(text, at);
            Assert.True(found >= 0, "missing after what came before: " + text + "\n" + output);
            at = found;
        }
    }

    /// <summary>
    /// Checks the opening frames: the first Monolith line, a show listing, an unknown command being
    /// reported and skipped, and that generation left varied heights, a 64-wide ground texture,
    /// trees 5 to 26 tall, and tinted water and wisp light.
    /// </summary>
    [Fact]
    public void StartLoadsTheSceneAndEveryScriptStarts()
    {
        Scene.Load();
        // fly is not an accepted command. The expected message names the four accepted ones, and
        // the loop still runs the wait 360 that follows it.
        string output = Play("wait 1\nshow\nfly 3\nwait 360\n");
        Assert.Contains("[0.00] Monolith: \"Come\"", output);
        Assert.Contains("sky RGBA(1.00, 1.00, 1.00, 1.00)", output);
        Assert.Contains("Cube 4 at (90.0, 10.0, -20.0)", output);
        Assert.Contains("Cloud Voronoi at (300.0, 150.0, 200.0) angles (0.0, 0.0, 0.0), on screen (790, 469), 516.6 away: colour RGBA(1.00, 1.00, 1.00, 1.00) texture 16x16", output);
        Assert.Contains("unknown command, expected wait, hold, mouse or show, skipped: fly 3", output);
        Assert.Contains("[6.00] Help: off", output);
        TerrainData terrain = Find<Terrain>("Terrain").terrainData;
        // Reads two 65 by 65 blocks, so the heightmap must be at least that large, and the two
        // samples must differ so the ground is not flat.
        Assert.NotEqual(terrain.GetHeights(0, 0, 65, 65)[3, 5], terrain.GetHeights(0, 0, 65, 65)[40, 20]);
        Assert.Equal(64, terrain.splatPrototypes[0].texture.width);
        Assert.All(terrain.treeInstances, tree => Assert.InRange(tree.heightScale, 5, 26));
        Assert.NotEqual(Color.white, Find<Renderer>("Water").material.color);
        Assert.NotEqual(Color.white, Find<Light>("Wisp").color);
    }

    [Fact]
    public void BigCubesFollowAFreeBigCubeUntilItIsHitDown()
    {
        Scene.Load();
        Play("wait 1\n");
        BigCubeBehavior first = Find<BigCubeBehavior>("Big Cube 1"), second = Find<BigCubeBehavior>("Big Cube 2");
        // Each big cube follows the next one by number: 1 follows 2, and 2 follows 3.
        Assert.Same(second.transform, first.target);
        Assert.Same(Find<Transform>("Big Cube 3"), second.target);
        // A -1 hit on the followed cube is enough for Big Cube 1 to drop its target after one more
        // frame.
        second.Affect(-1, new RaycastHit());
        Play("wait 1\n");
        Assert.Null(first.target);
    }

    [Fact]
    public void FlyingPushesTurnsAndComesToRest()
    {
        Scene.Load();
        Transform camera = Find<Transform>("Main Camera");
        // Holds W+D for 30, moves the pointer, and holds the right button for 1 to turn the view.
        // The long wait then lets the camera come to rest.
        string output = Play("wait 1\nhold W+D 30\nmouse 500 320\nhold Mouse1 1\nwait 600\n");
        InOrder(output, "[0.00] GUI: \"Move: AWSD\"", "[0.02] GUI: \"Look: Hold Right Mouse Button OR Left Shift\"");
        // On the 800 by 600 screen, (500, 320) is 100 right of and 20 above the centre. The
        // expected turn is 25 in yaw and 355 in pitch, which is -5 wrapped into 0 to 360.
        Assert.Equal(25, camera.eulerAngles.y, 3);
        Assert.Equal(355, camera.eulerAngles.x, 3);
        Assert.True(camera.position.x > 20 && camera.position.z > -180);
        Assert.True(camera.rigidbody.velocity.magnitude < 0.01f);
        // Putting the pointer back at the centre while Left Shift is held returns the yaw to 0,
        // and that batch prints GUI: none.
        Assert.Contains("GUI: none", Play("mouse 400 300\nhold LeftShift 1\n"));
        Assert.Equal(0, camera.eulerAngles.y, 3);
    }

    [Fact]
    public void LeavingTheArenaStopsTheCamera()
    {
        Scene.Load();
        Transform camera = Find<Transform>("Main Camera");
        // x 1049 is still inside the arena, so no warning is printed and drag stays 0.
        camera.position = new Vector3(1049, 20, 0);
        Assert.DoesNotContain("suboptimal", Play("wait 1\n"));
        Assert.Equal(0, camera.rigidbody.drag);
        // z -1051 is outside, so the Monolith complains and holding W afterwards leaves the camera
        // at zero velocity.
        camera.position = new Vector3(0, 20, -1051);
        Assert.Contains("Monolith: \"That is suboptimal\"", Play("wait 1\n"));
        Play("hold W 10\n");
        Assert.Equal(Vector3.zero, camera.rigidbody.velocity);
        // A fresh scene tests the other way out, 81 below the origin.
        Scene.Load();
        Find<Transform>("Main Camera").position = new Vector3(0, -81, 0);
        Assert.Contains("Monolith: \"You potato...\"", Play("wait 1\n"));
    }

    [Fact]
    public void TheMonolithGuidesThePlayerToTheEnd()
    {
        Scene.Load();
        PlayerPower power = Find<PlayerPower>("Main Camera");
        // Flies forward, waits, then holds the left button to start the Monolith's first stages.
        string output = Play("wait 1\nhold W 170\nwait 400\nhold Mouse0 2\nwait 400\n");
        // Re-aiming at Cube 1 before the hold makes the press land on it, which the later "Cube 1:
        // complexity 2" relies on.
        Aim(Find<Transform>("Cube 1").position, 30);
        output += Play("wait 160\n");
        Aim(Find<Transform>("Cube 1").position, 30);
        output += Play("hold Mouse0 1\nwait 360\n");
        // The power level is set directly at each stage, so the Monolith's later lines are reached
        // without earning every level through hits.
        power.power = -2;
        output += Play("wait 500\n");
        power.power = -3;
        output += Play("wait 1\n");
        power.power = -4;
        output += Play("wait 330\n");
        // Marks the terrain as nuked without the -4 terrain hit that RuleTests uses to reach that
        // state.
        power.nukedTerrain = true;
        output += Play("wait 700\n");
        InOrder(output, "Monolith: \"Come\"", "Monolith: plays its sound (1)", "Monolith: \"Welcome\"", "Monolith: \"Reach out to me\"",
            "Monolith: \"Good\"", "power -1", "Monolith: \"I have given you power\"", "Monolith: \"Seek a Red Menace\"",
            "Monolith: \"Good\"", "Monolith: \"Reach out to the Menace\"", "Monolith: \"Precisely\"", "Cube 1: complexity 2",
            "Monolith: \"The menace is minimized\"", "Monolith: \"Continue and experiment\"", "Monolith: plays its sound (2)",
            "Monolith: \"Congratulations\"", "Monolith: \"You can now do more\"", "Monolith: \"The sky is the limit\"",
            "Monolith: \"The world resists.", "Monolith: \"The final steps\"", "Monolith: \"Think big\"", "Monolith: plays its sound (5)",
            "Monolith: \"It is done\"", "Monolith: \"Don't you feel better now?\"", "Water: off", "Cloud Mix: hidden",
            "Cube 2: complexity 1", "Monolith: \" Minimized.\n  Simplified.\nIn 0 Minutes\"", "WispText: shown");
    }

    [Fact]
    public void HoldingTheButtonAppliesThePowerAndEnoughHitsRaiseIt()
    {
        Scene.Load();
        Play("wait 1\n");
        PlayerPower power = Find<PlayerPower>("Main Camera");
        CubeBehavior cube = Find<CubeBehavior>("Cube 1");
        // Each row holds power, appliedThisLevel and annihilatedThings before one hit on Cube 1,
        // then the power expected after it. For example, {-1, 4, 0, -2} expects the fifth
        // application at -1 to raise power to -2, while {-1, 3, 0, -1} leaves it at -1. The rows
        // imply 5 applications at -1, 15 at -2, 10 at -3, and 10 annihilated things at -4.
        int[,] stages = { { -1, 4, 0, -2 }, { -1, 3, 0, -1 }, { -2, 14, 0, -3 }, { -3, 9, 0, -4 }, { -4, 0, 9, -4 }, { -4, 0, 10, -5 } };
        for (int i = 0; i < stages.GetLength(0); i++)
        {
            power.power = stages[i, 0];
            power.appliedThisLevel = stages[i, 1];
            power.annihilatedThings = stages[i, 2];
            // Resetting complexity to 3 every round gives the hit a level to remove, and the 2
            // afterwards shows the hit landed.
            cube.complexity = 3;
            Aim(cube.transform.position, 30);
            Play("hold Mouse0 1\n");
            Assert.Equal(2, cube.complexity);
            Assert.Equal(stages[i, 3], power.power);
        }
    }

    [Fact]
    public void CubesFollowFireTheBeamAndAreStrippedByCloseHits()
    {
        Scene.Load();
        Play("wait 1\n");
        CubeBehavior cube = Find<CubeBehavior>("Cube 1");
        Assert.Same(Find<Transform>("Cube 2"), cube.target);
        Find<PlayerPower>("Main Camera").power = -3;
        // At power -3, from 60 above, one frame is enough for the cube to fire. The beam appears,
        // the cube turns red plus yellow, and the camera is pushed upward.
        Aim(cube.transform.position, 60);
        Assert.Contains("Beam(Clone): shown", Play("wait 1\n"));
        Assert.Equal(Color.red + Color.yellow, cube.renderer.material.color);
        Assert.True(Find<Rigidbody>("Main Camera").velocity.y > 0);
        Aim(cube.transform.position, 30);
        // From 30 above, two hits take the cube from 3 to 1. The beam then goes off, the colour
        // returns to white, and the Monolith records a minimized cube.
        string output = Play("hold Mouse0 2\nwait 1\n");
        InOrder(output, "Cube 1: complexity 2", "Cube 1: complexity 1", "Beam(Clone): off");
        Assert.Equal(Color.white, cube.renderer.material.color);
        Assert.True(Find<MonolithBehavior>("Monolith").minimizedCube);
    }

    [Fact]
    public void ConesChaseThePlayerTheySeeAndKnockThemBack()
    {
        Scene.Load();
        Play("wait 1\n");
        ConeBehavior cone = Find<ConeBehavior>("Cone 1");
        Assert.Same(Find<Transform>("Cone 2"), cone.target);
        Find<PlayerPower>("Main Camera").power = -3;
        Transform camera = Find<Transform>("Main Camera");
        // Three units along +x at power -3, the cone turns cyan, targets the camera, and knocks it
        // further along +x.
        camera.position = cone.transform.position + new Vector3(3, 0, 0);
        Play("wait 1\n");
        Assert.Equal(Color.cyan, cone.renderer.material.color);
        Assert.Same(camera, cone.target);
        Assert.True(camera.rigidbody.velocity.x > 200);
        // At power -2 the cone lets go of the camera.
        Find<PlayerPower>("Main Camera").power = -2;
        Play("wait 1\n");
        Assert.NotSame(camera, cone.target);
        Vector3 before = cone.targetLocation;
        // Moving the cone and clearing its target makes it choose a new targetLocation on the next
        // frame.
        cone.transform.position = new Vector3(500, 1, 500);
        cone.target = null;
        Play("wait 1\n");
        Assert.NotEqual(before, cone.targetLocation);
    }

    [Fact]
    public void SpheresFleeThePlayerAndFloatWhenStripped()
    {
        Scene.Load();
        Play("wait 1\n");
        SphereBehavior sphere = Find<SphereBehavior>("Sphere 1");
        Find<PlayerPower>("Main Camera").power = -3;
        Find<Transform>("Main Camera").position = sphere.transform.position + new Vector3(50, 0, 0);
        Play("wait 1\n");
        // With the camera 50 toward +x, the sphere aims 200 toward -x, directly away from it.
        Assert.Equal(-200, sphere.targetLocation.x - sphere.transform.position.x, 0);
        Aim(sphere.transform.position, 30);
        InOrder(Play("hold Mouse0 2\n"), "Sphere 1: complexity 2", "Sphere 1: complexity 1");
        Assert.Equal(new Color(1, 1, 1, 0.5f), sphere.renderer.material.color);
        Assert.False(sphere.rigidbody.useGravity);
    }

    [Fact]
    public void WispsWanderInTheirColoursAndIgnoreHits()
    {
        Scene.Load();
        Play("wait 1\n");
        WispBehavior wisp = Find<WispBehavior>("Wisp");
        Vector3 start = wisp.transform.position;
        // Glow gets half the wisp's light colour, and Body keeps its red at an alpha of 0.4.
        Assert.Equal(wisp.GetComponent<Light>().color * 0.5f, Find<Light>("Glow").color);
        Assert.Equal(0.4f, Find<Renderer>("Body").material.color.a);
        Assert.Equal(wisp.GetComponent<Light>().color.r, Find<Renderer>("Body").material.color.r);
        // Even the strongest power, -4, is refused.
        Assert.False(wisp.Affect(-4, new RaycastHit()));
        Play("wait 60\n");
        Assert.True(Vector3.Distance(start, wisp.transform.position) > 5);
    }

    [Fact]
    public void WaterSinksAndGoesUnderMinusFourHits()
    {
        Scene.Load();
        Play("wait 1\n");
        Find<PlayerPower>("Main Camera").power = -4;
        Aim(new Vector3(-500, 3, 600), 30);
        // Three -4 hits print 3 and 2, then off before complexity 1, and count one annihilated
        // thing.
        InOrder(Play("hold Mouse0 3\n"), "Water: complexity 3", "Water: complexity 2", "Water: off", "Water: complexity 1");
        Assert.Equal(1, Find<PlayerPower>("Main Camera").annihilatedThings);
    }

    [Fact]
    public void CloudsScrollAndAreHiddenByMinusFourHits()
    {
        Scene.Load();
        Play("wait 1\n");
        Renderer cloud = Find<Renderer>("Cloud Perlin");
        Texture before = cloud.material.mainTexture;
        Play("wait 1\n");
        Assert.NotSame(before, cloud.material.mainTexture);
        Assert.False(before);
        // The field is private, so it is read by reflection. Its third entry is expected to be 10.
        float[] clipping = (float[])typeof(ApplyCloud).GetField("clipping", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cloud.GetComponent<ApplyCloud>());
        Assert.Equal(10, clipping[2]);
        Find<PlayerPower>("Main Camera").power = -4;
        Aim(cloud.transform.position, 30);
        InOrder(Play("hold Mouse0 3\n"), "Cloud Perlin: complexity 2", "Cloud Perlin: hidden", "Cloud Perlin: complexity 1");
    }

    [Fact]
    public void TerrainHitsPaintTheGroundWhite()
    {
        Scene.Load();
        Play("wait 1\n");
        Find<PlayerPower>("Main Camera").power = -2;
        // At power -2, one hit from 40 above that point whitens 5 ground pixels and counts as one
        // application.
        Aim(new Vector3(-800, 0, -800), 40);
        Play("hold Mouse0 1\n");
        Assert.Equal(5, RuleTests.White(Find<Terrain>("Terrain").terrainData.splatPrototypes[0].texture));
        Assert.Equal(1, Find<PlayerPower>("Main Camera").appliedThisLevel);
    }

    [Fact]
    public void StraysAreStrippedPastTheArena()
    {
        Scene.Load();
        Play("wait 1\n");
        // Cube 1 at x 1100 lies past the arena, while Cube 2 at x 1040 lies inside. Sphere 1 is
        // inside on x but 90 below, past the depth at which the camera test counts as out.
        Find<Transform>("Cube 1").position = new Vector3(1100, 10, 0);
        Find<Transform>("Cube 2").position = new Vector3(1040, 10, 0);
        Find<Transform>("Sphere 1").position = new Vector3(1020, -90, 0);
        Play("wait 2\n");
        Assert.Equal(1, Find<CubeBehavior>("Cube 1").complexity);
        Assert.Equal(3, Find<CubeBehavior>("Cube 2").complexity);
        Assert.Equal(1, Find<SphereBehavior>("Sphere 1").complexity);
    }

    [Fact]
    public void TextsFaceThePlayerAndCloudsRenderLate()
    {
        Scene.Load();
        Play("wait 1\n");
        // Facing the player turns Text to yaw 180 with no tilt. Setting full to true also lets it
        // tilt, 8.5 degrees here.
        Assert.Equal(new Vector3(0, 180, 0), Find<Transform>("Text").eulerAngles);
        Find<FacePlayer>("Text").full = true;
        Play("wait 1\n");
        Assert.Equal(8.5f, Find<Transform>("Text").eulerAngles.x, 1);
        // Clouds draw in queue 3000, after the default 2000 that the Monolith keeps.
        Assert.Equal(3000, Find<Renderer>("Cloud Mix").material.renderQueue);
        Assert.Equal(2000, Find<Renderer>("Monolith").material.renderQueue);
    }
}
