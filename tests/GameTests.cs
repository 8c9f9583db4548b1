using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, each played from the example's scene through its command loop.
/// </summary>
public class GameTests
{
    static string Play(string commands)
    {
        StringWriter output = new StringWriter();
        Program.Run(new StringReader(commands), output);
        return output.ToString();
    }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    [Fact]
    public void StartLoadsTheSceneAndEveryScriptStarts()
    {
        Scene.Load();
        string output = Play("wait 1\nshow\nfly 3\nwait 360\n");
        Assert.Contains("[0.00] Monolith: \"Come\"", output);
        Assert.Contains("sky RGBA(1.00, 1.00, 1.00, 1.00)", output);
        Assert.Contains("Cube 4 at (90.0, 10.0, -20.0)", output);
        Assert.Contains("Cloud Voronoi at (300.0, 150.0, 200.0) angles (0.0, 0.0, 0.0), on screen (790, 469), 516.6 away: colour RGBA(1.00, 1.00, 1.00, 1.00) texture 16x16", output);
        Assert.Contains("unknown command, expected wait, hold, mouse or show, skipped: fly 3", output);
        Assert.Contains("[6.00] Help: off", output);
        TerrainData terrain = Find<Terrain>("Terrain").terrainData;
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
        Assert.Same(second.transform, first.target);
        Assert.Same(Find<Transform>("Big Cube 3"), second.target);
        second.Affect(-1, new RaycastHit());
        Play("wait 1\n");
        Assert.Null(first.target);
    }
}
