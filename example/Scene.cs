using UnityEngine;

/// <summary>
/// The game's scene, built as Unity would load it: the objects that the scripts look for, with the
/// components that they expect, in the arena of ±1000 on x and z. Art that is missing stays blank.
/// </summary>
public static class Scene
{
    public static void Load()
    {
        Engine.Reset();
        LayerMask.names[8] = "Cubes";
        LayerMask.names[9] = "BigCubes";
        LayerMask.names[10] = "Cones";

        GameObject player = Make("Main Camera", null, new Vector3(0, 20, -200), 1);
        player.AddComponent<Camera>();
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<SphereCollider>();
        player.AddComponent<FlyCamera>();
        player.AddComponent<PlayerPower>();
        player.AddComponent<ApplySky>();

        GameObject monolith = Make("Monolith", null, new Vector3(0, 20, 0), 1);
        monolith.AddComponent<BoxCollider>().size = new Vector3(10, 40, 4);
        monolith.AddComponent<MeshRenderer>().material.color = Color.black;
        monolith.AddComponent<MonolithBehavior>();
        monolith.AddComponent<AudioSource>();
        Text(Make("Text", monolith.transform, new Vector3(0, 30, 0), 1), "");
        GameObject welcome = Make("Welcome", monolith.transform, Vector3.zero, 100);
        welcome.AddComponent<BoxCollider>().isTrigger = true;
        welcome.AddComponent<WelcomeTrigger>();

        GameObject wispText = Make("WispText", null, new Vector3(0, 60, 0), 1);
        Text(wispText, "Thank you, wisp");
        wispText.renderer.enabled = false;
        GameObject help = Make("Help", null, new Vector3(0, 25, -170), 1);
        Text(help, "W A S D: fly    Right mouse button or Left Shift: look    Left mouse button: power");
        help.AddComponent<ShowHelp>();
        help.AddComponent<GoAway>();

        Transform affected = Make("Affected", null, Vector3.zero, 1).transform;
        GameObject terrain = Make("Terrain", affected, new Vector3(-1000, 0, -1000), 1);
        TerrainData data = new TerrainData();
        data.heightmapResolution = 65;
        data.size = new Vector3(2000, 100, 2000);
        data.treeInstances = new TreeInstance[300];
        for (int i = 0; i < data.treeInstances.Length; i++)
        {
            data.treeInstances[i] = new TreeInstance { position = new Vector3(Random.value, 0, Random.value), prototypeIndex = i % 2, widthScale = 1, heightScale = 1 };
        }
        terrain.AddComponent<Terrain>().terrainData = data;
        terrain.AddComponent<TerrainCollider>();
        terrain.AddComponent<ApplyTerrain>();

        GameObject water = Make("Water", affected, new Vector3(0, 3, 0), 1);
        water.AddComponent<MeshRenderer>();
        water.AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);
        water.AddComponent<ApplyWater>();

        int count = 0;
        foreach (NoiseType noise in System.Enum.GetValues(typeof(NoiseType)))
        {
            GameObject cloud = Make("Cloud " + noise, affected, new Vector3(count++ * 300 - 600, 150, 200), 1);
            cloud.AddComponent<MeshRenderer>();
            cloud.AddComponent<BoxCollider>().size = new Vector3(200, 2, 200);
            ApplyCloud apply = cloud.AddComponent<ApplyCloud>();
            apply.noise = noise;
            apply.resolution = 16;
            cloud.AddComponent<CutOutQueue>();
        }

        for (int i = 1; i <= 4; i++)
        {
            Body(Make("Cube " + i, affected, new Vector3(i * 60 - 150, 10, -100 + i * 20), 10), 8, Color.red, 2, true).AddComponent<CubeBehavior>();
            Body(Make("Sphere " + i, affected, new Vector3(i * 70 - 180, 10, 120), 8), 0, Color.white, 2, true).AddComponent<SphereBehavior>().renderer.material.mainTexture = new Texture2D(8, 8);
        }
        for (int i = 1; i <= 3; i++)
        {
            Body(Make("Big Cube " + i, affected, new Vector3(150 + i * 80, 30, i * 60), 50), 9, new Color(0.5f, 0.25f, 0.0f), 20, true).AddComponent<BigCubeBehavior>();
            GameObject cone = Body(Make("Cone " + i, affected, new Vector3(-150 - i * 60, 100, i * 60), 6), 10, Color.green, 1, false);
            cone.transform.localScale = new Vector3(6, 12, 6);
            cone.AddComponent<ConeBehavior>();
        }

        GameObject wisp = Make("Wisp", affected, new Vector3(50, 5, -100), 3);
        wisp.AddComponent<Light>();
        wisp.AddComponent<BoxCollider>();
        wisp.AddComponent<Rigidbody>().mass = 2;
        wisp.AddComponent<WispBehavior>();
        Make("Glow", wisp.transform, Vector3.zero, 1).AddComponent<Light>();
        Make("Body", wisp.transform, Vector3.zero, 1).AddComponent<MeshRenderer>();

        GameObject beam = Make("Beam", null, Vector3.zero, 1);
        beam.AddComponent<LineRenderer>().material.color = Color.red;
        beam.SetActive(false);
        Resources.registered["Beam"] = beam;
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition, float scale)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = localPosition;
        o.transform.localScale = new Vector3(scale, scale, scale);
        return o;
    }

    static void Text(GameObject o, string text)
    {
        o.AddComponent<MeshRenderer>();
        o.AddComponent<TextMesh>().text = text;
        o.AddComponent<FacePlayer>();
    }

    // A body on a layer, with a renderer of that colour, a unit box scaled with its object, and that mass.
    static GameObject Body(GameObject o, int layer, Color color, float mass, bool useGravity)
    {
        o.layer = layer;
        o.AddComponent<MeshRenderer>().material.color = color;
        o.AddComponent<BoxCollider>();
        Rigidbody body = o.AddComponent<Rigidbody>();
        body.mass = mass;
        body.drag = 0.5f;
        body.useGravity = useGravity;
        return o;
    }
}
