/*
 * Calls each object's Affect directly with a chosen power and a constructed RaycastHit, bypassing
 * the command loop. The tests pin down when a hit is accepted (the returned bool), how far away it
 * may land, and what each complexity level looks like. Every test starts from a freshly loaded
 * scene run for one frame. White counts pure white pixels for the ground checks.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules under play, called on the scene's own objects once its scripts have started.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Counts only pixels exactly equal to Color.white across the whole texture, so near-white
    /// pixels are not counted.
    /// </summary>
    internal static int White(Texture2D texture)
    {
        int white = 0;
        for (int x = 0; x < texture.width; x++)
        {
            for (int y = 0; y < texture.height; y++)
            {
                white += texture.GetPixel(x, y) == Color.white ? 1 : 0;
            }
        }
        return white;
    }

    /// <summary>
    /// One frame of play lets every script's start run before the test calls into it.
    /// </summary>
    static T Started<T>(string name) where T : Component
    {
        Scene.Load();
        GameTests.Play("wait 1\n");
        return GameTests.Find<T>(name);
    }

    static RaycastHit Hit(float distance)
    {
        // Distance drives the range checks. The texture coordinate (0.5, 0.5) is the centre of a
        // texture, which the terrain test uses as its hit point.
        return new RaycastHit { distance = distance, textureCoord = new Vector2(0.5f, 0.5f) };
    }

    [Fact]
    public void CubesChangeWithinFiftyAndNeedMinusThreeToReachOne()
    {
        CubeBehavior cube = Started<CubeBehavior>("Cube 1");
        // A hit at distance 50 is refused even at -4, and one at 49 is accepted.
        Assert.False(cube.Affect(-4, Hit(50)));
        Assert.True(cube.Affect(-1, Hit(49)));
        Assert.Equal(Color.gray, cube.renderer.material.color);
        // -2 cannot take the cube from 2 to 1, but -3 can. Two +1 hits then bring it back to red,
        // and a third fails at the top.
        Assert.False(cube.Affect(-2, Hit(10)));
        Assert.True(cube.Affect(-3, Hit(10)));
        Assert.Equal(Color.white, cube.normalColor);
        Assert.True(cube.Affect(1, Hit(10)));
        Assert.True(cube.Affect(1, Hit(10)));
        Assert.Equal(Color.red, cube.renderer.material.color);
        Assert.False(cube.Affect(1, Hit(10)));
    }

    [Fact]
    public void BigCubesShrinkAndPaleLevelByLevel()
    {
        BigCubeBehavior cube = Started<BigCubeBehavior>("Big Cube 1");
        // -1 from 50 fails and from 10 succeeds. Scale is 40 at complexity 2, 60 at 3, and size is
        // 30 at 1.
        Assert.False(cube.Affect(-1, Hit(50)));
        Assert.True(cube.Affect(-1, Hit(10)));
        Assert.Equal(new Vector3(40, 40, 40), cube.transform.localScale);
        Assert.Equal(new Color(0.6f, 0.5f, 0.3f), cube.renderer.material.color);
        Assert.False(cube.Affect(-2, Hit(10)));
        Assert.True(cube.Affect(-3, Hit(10)));
        Assert.Equal(30, cube.size);
        Assert.Equal(Color.white, cube.renderer.material.color);
        Assert.False(cube.Affect(1, Hit(10)));
        cube.complexity = 2;
        Assert.True(cube.Affect(1, Hit(10)));
        Assert.Equal(new Vector3(60, 60, 60), cube.transform.localScale);
    }

    [Fact]
    public void ConesFloatLockedAtTwoAndFallAtOne()
    {
        ConeBehavior cone = Started<ConeBehavior>("Cone 1");
        Assert.False(cone.Affect(-1, Hit(50)));
        // At complexity 2 the cone turns grey and only its rotation is frozen. At 1 gravity is on
        // and nothing is frozen.
        Assert.True(cone.Affect(-1, Hit(10)));
        Assert.Equal(Color.grey, cone.renderer.material.color);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, cone.rigidbody.constraints);
        Assert.True(cone.Affect(1, Hit(10)));
        Assert.Equal(Color.green, cone.renderer.material.color);
        cone.Affect(-1, Hit(10));
        Assert.False(cone.Affect(-2, Hit(10)));
        Assert.True(cone.Affect(-3, Hit(10)));
        Assert.True(cone.rigidbody.useGravity);
        Assert.Equal(RigidbodyConstraints.None, cone.rigidbody.constraints);
    }

    [Fact]
    public void SpheresLoseTheirTextureAtTwoAndGetItBackAtThree()
    {
        SphereBehavior sphere = Started<SphereBehavior>("Sphere 1");
        Texture texture = sphere.renderer.material.mainTexture;
        Assert.False(sphere.Affect(-1, Hit(50)));
        // At complexity 2 the sphere loses its texture and its mass becomes 8. A +1 hit restores
        // the same texture and a mass of 0.5, and at 1 the mass is 0.1.
        Assert.True(sphere.Affect(-1, Hit(10)));
        Assert.Null(sphere.renderer.material.mainTexture);
        Assert.Equal(8, sphere.rigidbody.mass);
        Assert.False(sphere.Affect(-2, Hit(10)));
        Assert.True(sphere.Affect(1, Hit(10)));
        Assert.Same(texture, sphere.renderer.material.mainTexture);
        Assert.Equal(0.5f, sphere.rigidbody.mass);
        sphere.Affect(-1, Hit(10));
        Assert.True(sphere.Affect(-3, Hit(10)));
        Assert.Equal(0.1f, sphere.rigidbody.mass);
        Assert.False(sphere.Affect(1, Hit(10)));
    }

    [Fact]
    public void WaterSinksOnlyUnderMinusFour()
    {
        ApplyWater water = Started<ApplyWater>("Water");
        // -3 is refused even at distance 0, while two -4 hits are accepted from 500 away and leave
        // the water at (0, 15, 0).
        Assert.False(water.Affect(-3, Hit(0)));
        Assert.True(water.Affect(-4, Hit(500)));
        Assert.True(water.Affect(-4, Hit(500)));
        Assert.Equal(new Vector3(0, 15, 0), water.transform.position);
        // Raising the water needs range 10 rather than 50, and the +1 brings complexity to 3.
        Assert.False(water.Affect(1, Hit(50)));
        Assert.True(water.Affect(1, Hit(10)));
        Assert.Equal(3, water.complexity);
        // Two more -4 hits from 3 deactivate the water and count one annihilated thing. Hits on an
        // inactive water are refused.
        water.Affect(-4, Hit(500));
        Assert.True(water.Affect(-4, Hit(500)));
        Assert.False(water.gameObject.activeSelf);
        Assert.Equal(1, GameTests.Find<PlayerPower>("Main Camera").annihilatedThings);
        Assert.False(water.Affect(-4, Hit(0)));
    }

    [Fact]
    public void CloudsTurnGreyAtTwoAndHideAtOne()
    {
        ApplyCloud cloud = Started<ApplyCloud>("Cloud Perlin");
        Texture2D coloured = (Texture2D)cloud.renderer.material.mainTexture;
        Assert.NotEqual(coloured.GetPixel(3, 3).r, coloured.GetPixel(3, 3).g);
        // -3 hits are accepted from 500 away until a third is refused, and after a frame the
        // texture is grey, with red equal to green.
        Assert.True(cloud.Affect(-3, Hit(500)));
        Assert.True(cloud.Affect(-3, Hit(500)));
        Assert.False(cloud.Affect(-3, Hit(0)));
        GameTests.Play("wait 1\n");
        Texture2D grey = (Texture2D)cloud.renderer.material.mainTexture;
        Assert.Equal(grey.GetPixel(3, 3).r, grey.GetPixel(3, 3).g);
        Assert.False(cloud.Affect(1, Hit(50)));
        Assert.True(cloud.Affect(1, Hit(10)));
        // Two -4 hits then turn off both the renderer and the collider, after which hits are
        // refused.
        cloud.Affect(-4, Hit(500));
        Assert.True(cloud.Affect(-4, Hit(500)));
        Assert.False(cloud.renderer.enabled);
        Assert.False(cloud.collider.enabled);
        Assert.False(cloud.Affect(-4, Hit(0)));
    }

    static TreeInstance Tree(float x, int prototype)
    {
        // Places a tree on the terrain's middle row at fraction x, with both scales set to 1.
        return new TreeInstance { position = new Vector3(x, 0, 0.5f), prototypeIndex = prototype, widthScale = 1, heightScale = 1 };
    }

    [Fact]
    public void TerrainHitsResizeSwapOrRemoveTreesAndClearTheGround()
    {
        ApplyTerrain terrain = Started<ApplyTerrain>("Terrain");
        TerrainData data = terrain.GetComponent<Terrain>().terrainData;
        Texture2D ground = data.splatPrototypes[0].texture;
        PlayerPower power = GameTests.Find<PlayerPower>("Main Camera");
        // Trees 0, 4, 40, 100, 200 and 400 away from the hits at the centre.
        data.treeInstances = new[] { Tree(0.5f, 0), Tree(0.502f, 1), Tree(0.52f, 0), Tree(0.55f, 1), Tree(0.6f, 0), Tree(0.7f, 1) };
        // A -1 hit makes the tree 4 away 7 tall and leaves the one 40 away at 1. A second -1 hit
        // is refused, and so is -1 from 60.
        Assert.True(terrain.Affect(-1, Hit(10)));
        Assert.Equal(7, data.treeInstances[1].heightScale);
        Assert.Equal(1, data.treeInstances[2].heightScale);
        Assert.False(terrain.Affect(-1, Hit(10)));
        Assert.False(terrain.Affect(-1, Hit(60)));
        // -2 from 120 is refused but from 50 is accepted. It whitens 5 pixels and moves the trees
        // 0, 4 and 40 away from prototype 0 or 1 to 2 or 3, while farther trees keep theirs.
        Assert.False(terrain.Affect(-2, Hit(120)));
        Assert.True(terrain.Affect(-2, Hit(50)));
        Assert.Equal(5, White(ground));
        Assert.Equal(new[] { 2, 3, 2, 1, 0, 1 }, System.Array.ConvertAll(data.treeInstances, tree => tree.prototypeIndex));
        // Both calls are refused, yet afterwards the ground has 13 white pixels and the tree 100
        // away is prototype 3.
        Assert.False(terrain.Affect(-2, Hit(50)));
        Assert.False(terrain.Affect(-3, Hit(50)));
        Assert.Equal(13, White(ground));
        Assert.Equal(3, data.treeInstances[3].prototypeIndex);
        // -4 is refused here, yet 145 pixels are white afterwards, one tree is left, and nothing
        // has been annihilated.
        Assert.False(terrain.Affect(-4, Hit(50)));
        Assert.Equal(145, White(ground));
        Assert.Single(data.treeInstances);
        Assert.Equal(0, power.annihilatedThings);
        for (int i = 0; i < 64 * 64; i++)
        {
            // Makes the 64 by 64 ground white except for a 10 by 10 black block in the corner at
            // the origin.
            ground.SetPixel(i % 64, i / 64, i % 64 < 10 && i / 64 < 10 ? Color.black : Color.white);
        }
        // (0.05, 0.05) falls inside that block, since 0.05 × 64 = 3.2, and a -2 hit there is
        // accepted and counts one annihilation.
        Assert.True(terrain.Affect(-2, new RaycastHit { textureCoord = new Vector2(0.05f, 0.05f) }));
        Assert.Equal(1, power.annihilatedThings);
        // A -4 hit from 500 away then deactivates the terrain, sets nukedTerrain, and counts a
        // second annihilation.
        Assert.True(terrain.Affect(-4, Hit(500)));
        Assert.False(terrain.gameObject.activeSelf);
        Assert.True(power.nukedTerrain);
        Assert.Equal(2, power.annihilatedThings);
    }
}
