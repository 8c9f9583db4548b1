using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part, which Unity plays in the game: loads the scene, runs frames from typed
/// commands, and prints what a player would see and hear.
/// </summary>
public static class Program
{
    static Dictionary<string, string> seen;

    public static void Main()
    {
        Scene.Load();
        Run(System.Console.In, System.Console.Out);
    }

    /// <summary>
    /// Reads one command a line until the input ends: wait N, hold KEYS N, mouse X Y, show.
    /// </summary>
    public static void Run(TextReader input, TextWriter output)
    {
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        seen = Seen();
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            string error = words.Length == 0 ? null : Command(words, output);
            if (error != null)
            {
                output.WriteLine(error + ", skipped: " + line.Trim());
            }
        }
    }

    // Carries out a command; what is wrong with it, or null.
    static string Command(string[] words, TextWriter output)
    {
        int n, x, y;
        switch (words[0])
        {
            case "wait":
                if (words.Length != 2 || !int.TryParse(words[1], out n))
                {
                    return "expected wait N";
                }
                Play(new KeyCode[0], n, output);
                return null;
            case "hold":
                if (words.Length != 3 || !int.TryParse(words[2], out n))
                {
                    return "expected hold KEYS N, the keys joined by +";
                }
                List<KeyCode> keys = new List<KeyCode>();
                foreach (string key in words[1].Split('+'))
                {
                    if (System.Array.IndexOf(System.Enum.GetNames(typeof(KeyCode)), key) < 0)
                    {
                        return "unknown key " + key + ", expected W, A, S, D, LeftShift, Mouse0 or Mouse1";
                    }
                    keys.Add((KeyCode)System.Enum.Parse(typeof(KeyCode), key));
                }
                Play(keys, n, output);
                return null;
            case "mouse":
                if (words.Length != 3 || !int.TryParse(words[1], out x) || !int.TryParse(words[2], out y))
                {
                    return "expected mouse X Y";
                }
                Input.mousePosition = new Vector3(x, y, 0);
                return null;
            case "show":
                Show(output);
                return null;
        }
        return "unknown command, expected wait, hold, mouse or show";
    }

    // Runs the frames, printing after each what has changed, behind the game time.
    static void Play(ICollection<KeyCode> keys, int frames, TextWriter output)
    {
        Input.Hold(keys);
        for (int i = 0; i < frames; i++)
        {
            float time = Time.time;
            Engine.Frame();
            Dictionary<string, string> now = Seen();
            foreach (KeyValuePair<string, string> pair in now)
            {
                string before;
                if (!seen.TryGetValue(pair.Key, out before) || before != pair.Value)
                {
                    output.WriteLine("[" + time.ToString("F2") + "] " + pair.Value);
                }
            }
            seen = now;
        }
    }

    // What a player would notice, each under a key of what it belongs to.
    static Dictionary<string, string> Seen()
    {
        Dictionary<string, string> now = new Dictionary<string, string>();
        for (int i = 0; i < Engine.objects.Count; i++)
        {
            GameObject o = Engine.objects[i];
            now[i + " on"] = o.name + (o.activeSelf ? ": on" : ": off");
            if (o.renderer)
            {
                now[i + " renderer"] = o.name + (o.renderer.enabled ? ": shown" : ": hidden");
            }
            TextMesh text = o.GetComponent<TextMesh>();
            if (text)
            {
                now[i + " text"] = (o.transform.parent ? o.transform.parent.gameObject.name : o.name) + ": \"" + text.text + "\"";
            }
            Affector affector = o.GetComponent<Affector>();
            if (affector)
            {
                now[i + " complexity"] = o.name + ": complexity " + affector.complexity;
            }
            AudioSource audio = o.GetComponent<AudioSource>();
            if (audio && audio.plays > 0)
            {
                now[i + " sound"] = o.name + ": plays its sound (" + audio.plays + ")";
            }
            PlayerPower power = o.GetComponent<PlayerPower>();
            if (power)
            {
                now[i + " power"] = "power " + power.power;
            }
        }
        now["GUI"] = "GUI: " + (GUI.labels.Count > 0 ? "\"" + string.Join("\", \"", GUI.labels) + "\"" : "none");
        return now;
    }

    static void Show(TextWriter output)
    {
        Camera camera = Camera.mainCamera;
        Transform eye = camera.transform;
        output.WriteLine("Camera at " + eye.position + " angles " + eye.eulerAngles + ", sky " + camera.backgroundColor + ", power " + eye.GetComponent<PlayerPower>().power);
        foreach (GameObject o in Engine.objects)
        {
            string shows = Shows(o);
            if (!o.activeInHierarchy || shows == "")
            {
                continue;
            }
            Vector3 screen = camera.WorldToScreenPoint(o.transform.position);
            output.WriteLine("  " + o.name + " at " + o.transform.position + " angles " + o.transform.eulerAngles
                + (screen.z > 0 ? string.Format(", on screen ({0:F0}, {1:F0})", screen.x, screen.y) : ", behind the camera")
                + string.Format(", {0:F1} away:", Vector3.Distance(o.transform.position, eye.position)) + shows);
        }
    }

    static string Shows(GameObject o)
    {
        string shows = "";
        Renderer renderer = o.renderer;
        if (renderer && !renderer.enabled)
        {
            shows += " hidden";
        }
        else if (renderer)
        {
            shows += " colour " + renderer.material.color;
            Texture texture = renderer.material.mainTexture;
            shows += texture ? " texture " + texture.width + "x" + texture.height : "";
        }
        TextMesh text = o.GetComponent<TextMesh>();
        shows += text ? " text \"" + text.text + "\"" : "";
        Light light = o.GetComponent<Light>();
        shows += light ? " light " + light.color : "";
        Affector affector = o.GetComponent<Affector>();
        shows += affector ? " complexity " + affector.complexity : "";
        LineRenderer line = o.GetComponent<LineRenderer>();
        shows += line ? " line " + line.start + " to " + line.end : "";
        Terrain terrain = o.GetComponent<Terrain>();
        return shows + (terrain ? Ground(terrain) : "");
    }

    static string Ground(Terrain terrain)
    {
        TerrainData data = terrain.terrainData;
        float highest = 0;
        foreach (float height in data.GetHeights(0, 0, data.heightmapWidth, data.heightmapHeight))
        {
            highest = System.Math.Max(highest, height);
        }
        Texture2D ground = data.splatPrototypes.Length > 0 ? data.splatPrototypes[0].texture : null;
        int white = 0;
        for (int x = 0; ground && x < ground.width; x++)
        {
            for (int y = 0; y < ground.height; y++)
            {
                white += ground.GetPixel(x, y) == Color.white ? 1 : 0;
            }
        }
        return string.Format(" trees {0}, highest point {1:F1}, ground {2:F0}% white", data.treeInstances.Length, terrain.transform.position.y + highest * data.size.y, ground ? 100f * white / (ground.width * ground.height) : 0);
    }
}
