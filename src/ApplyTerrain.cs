/*
 * Generates a Unity terrain from LibNoise and lets the player's power bleach and strip it.
 * Generate, called from Start and from the debug GUI, writes noise heights and one splat texture
 * in a random hue, and it re-randomises every existing tree. Affect edits that state. Power -1
 * near the hit enlarges trees. Power -2 within 100 units, or -3 and below, paints white texels
 * around the hit and converts or deletes nearby trees. Once the texture counts as cleared, a -4
 * hit deactivates the terrain. Progress is reported through playerPower.annihilatedThings and
 * nukedTerrain.
 */
using UnityEngine;
using LibNoise.Unity.Operator;
using LibNoise.Unity;
using LibNoise.Unity.Generator;
using System.Collections.Generic;

public class ApplyTerrain : Affector
{

    private Noise2D m_noiseMap;

    public int resolution = 64;

    public NoiseType noise;

    /// <summary>
    /// Only element 0 is written; it holds a grayscale copy of the noise.
    /// </summary>
    private Texture2D[] m_textures = new Texture2D[3];

    private float[] clipping;
    private float[] new_clipping;

    private string[] clipping_labels;

    private bool enableGui = false;

    /// <summary>
    /// Set once the splat texture counts as cleared, and it gates the -4 branch that deactivates
    /// the terrain.
    /// </summary>
    private bool allWhite = false;

    private bool whipedHeights = false;

    public override void Start()
    {

        base.Start();

        this.clipping = new float[] { 0.0f, 0.0f, 1f };
        this.new_clipping = new float[] { 0.0f, 0.0f, 1f };
        this.clipping_labels = new string[] { "horizontal offset", "vertical offset", "zoom" };

        this.Generate();

    }

    /// <summary>
    /// This does not call base.Update, so the terrain never receives the out-of-bounds -4. When the
    /// GUI is enabled, at most one changed value is copied per frame before regenerating.
    /// </summary>
    public override void Update()
    {

        if (enableGui)
        {
            for (int i = 0; i < 3; i++)
            {
                if (this.clipping[i] != this.new_clipping[i])
                {
                    this.clipping[i] = this.new_clipping[i];
                    Generate();
                    break;
                }

            }

        }



    }

    /// <summary>
    /// Returns true only for a -1 or -2 hit that visibly changed something, or for the -4 hit that
    /// deactivates a cleared terrain. Power of -3 and below returns false even when it painted or
    /// removed trees.
    /// </summary>
    public override bool Affect(int power, RaycastHit hit)
    {

        Terrain t = GetComponent<Terrain>();

        // Trees within 10 units of the hit get fixed scales by prototype: index 0 becomes 2×2, and
        // index 1 becomes 7 high and 2 wide.
        if (power == -1 && hit.distance < 50f)
        {

            bool hasChanged = false;

            List<TreeInstance> trees = new List<TreeInstance>(t.terrainData.treeInstances);

            for (int i = 0; i < trees.Count; i++)
            {

                // TreeInstance is a struct, so each one is copied, edited, written back into the
                // list, and the array is reassigned to the terrain data.
                TreeInstance ins = trees[i];

                // Tree positions are normalised from 0 to 1 within the terrain; scaling by
                // terrainData.size and adding the terrain's position gives a world point to
                // compare with hit.point.
                float dist = Vector3.Distance(Vector3.Scale(ins.position, t.terrainData.size) + t.transform.position, hit.point);

                if (dist < 10)
                {
                    if (ins.prototypeIndex == 0)
                    {
                        if (ins.heightScale != 2 && ins.widthScale != 2)
                        {

                            hasChanged = true;

                        }

                        ins.heightScale = 2;
                        ins.widthScale = 2;
                    }
                    else if (ins.prototypeIndex == 1)
                    {

                        if (ins.heightScale != 7 && ins.widthScale != 2)
                        {

                            hasChanged = true;

                        }

                        ins.heightScale = 7;
                        ins.widthScale = 2;

                    }

                }

                trees[i] = ins;

            }

            if (hasChanged)
            {
                t.terrainData.treeInstances = trees.ToArray();
            }

            return hasChanged;

        }
        else if (power == -4 && this.allWhite)
        {
            whipedHeights = true;
            // Deactivates the whole terrain object and records it as annihilated in PlayerPower.
            this.gameObject.SetActive(false);
            this.playerPower.annihilatedThings++;
            this.playerPower.nukedTerrain = true;
        }
        else if ((power == -2 && hit.distance < 100f) || power <= -3)
        {

            Texture2D map1 = t.terrainData.splatPrototypes[0].texture;
            // Brush radius is in splat texels and tree radius is in world units: -2 uses 1 and 60,
            // -3 uses 2 and 120, and -4 uses 8 and 240. Power of -5 or below keeps the -2 sizes.
            int brushRadius = 1;
            int brushTreeRadius = 60;

            if (power == -3)
            {
                brushRadius = 2;
                brushTreeRadius = 120;
            }
            else if (power == -4)
            {
                brushRadius = 8;
                brushTreeRadius = 240;
            }

            bool hasChanged = false;

            for (int i = -brushRadius; i <= brushRadius; i++)
            {
                for (int j = -brushRadius; j <= brushRadius; j++)
                {

                    // The Manhattan-distance test paints a diamond; for example, radius 2 covers
                    // 1+3+5+3+1 = 13 texels.
                    if (Mathf.Abs(j) + Mathf.Abs(i) > brushRadius)
                    {
                        continue;
                    }

                    // The hit's UV is scaled by a fixed 64 to find the centre texel. hasChanged
                    // records whether any painted texel was not already white.
                    hasChanged = hasChanged || map1.GetPixel(Mathf.FloorToInt(hit.textureCoord.x * 64) + i, Mathf.FloorToInt(hit.textureCoord.y * 64) + j) != Color.white;
                    map1.SetPixel(Mathf.FloorToInt(hit.textureCoord.x * 64) + i, Mathf.FloorToInt(hit.textureCoord.y * 64) + j, Color.white);

                }


            }

            // Painting nothing new means no effect, except at -4 or below, which goes on to remove
            // trees.
            if (!hasChanged && power > -4)
            {
                return false;
            }

            // The full scan runs only while the terrain is not yet cleared; once allWhite is true
            // it stays true. For a 64×64 texture, 4096 texels are read, and at least 3892 white
            // ones mark it cleared.
            if (power >= -4 && !this.allWhite)
            {
                this.allWhite = true;
                int numWhite = 0;

                for (int i = 0; i < map1.height; i++)
                {
                    for (int j = 0; j < map1.width; j++)
                    {
                        if (map1.GetPixel(i, j) != Color.white)
                        {
                            this.allWhite = false;
                        }
                        else
                        {
                            // The terrain counts as cleared once more than 95% are white.
                            numWhite++;
                        }

                    }
                }

                // annihilatedThings is counted once for clearing, because this block does not run
                // again after allWhite is set.
                if (this.allWhite || numWhite > map1.height * map1.width * 0.95f)
                {
                    this.playerPower.annihilatedThings++;
                    this.allWhite = true;
                }

            }

            // Uploads the painted texels and rebuilds the mipmaps.
            map1.Apply(true);


            bool hasRemovedTree = false;
            // Trees are rebuilt into a new list, so an instance skipped with continue is deleted.
            List<TreeInstance> trees = new List<TreeInstance>();

            foreach (TreeInstance tree in t.terrainData.treeInstances)
            {

                TreeInstance ins = tree;

                float dist = Vector3.Distance(Vector3.Scale(ins.position, t.terrainData.size) + t.transform.position, hit.point);

                if (dist < brushTreeRadius)
                {
                    if (power <= -4)
                    {
                        // RiP FOR Y'ALL!
                        hasRemovedTree = true;
                        continue;
                    }
                    else if (ins.prototypeIndex == 0)
                    {
                        ins.heightScale = 2;
                        ins.widthScale = 2;
                        // Prototype 0 and 1 trees inside the brush become prototypes 2 and 3;
                        // trees of other prototypes are kept unchanged.
                        ins.prototypeIndex = 2;
                        hasRemovedTree = true;

                    }
                    else if (ins.prototypeIndex == 1)
                    {
                        ins.heightScale = 7;
                        ins.widthScale = 2;
                        ins.prototypeIndex = 3;
                        hasRemovedTree = true;

                    }

                }

                trees.Add(ins);



            }

            // If this hit removed the last tree when some existed before, it counts as one more
            // annihilated thing.
            if (trees.Count == 0 && t.terrainData.treeInstances.Length != 0)
            {
                this.playerPower.annihilatedThings++;
            }

            if (hasRemovedTree)
            {
                t.terrainData.treeInstances = trees.ToArray();

            }

            // Only a -2 hit can report success here.
            return (hasChanged || hasRemovedTree) && power > -3;

        }
        else if (power != -2 || hit.distance >= 50f)
        {
            return false;
        }

        return true;

    }

    public void OnGUI()
    {

        if (!enableGui)
        {
            return;
        }

        int count = 0;
        string[] names = System.Enum.GetNames(typeof(NoiseType));

        foreach (string name in names)
        {

            if (GUI.Button(new Rect(0, count, 125, 20), name))
            {

                this.noise = (NoiseType)System.Enum.Parse(typeof(NoiseType), name);
               
                Generate();

            }

            count += 20;

        }

        for (int i = 0; i < 3; i++)
        {
            GUI.Label(new Rect(5, i * 20 + 120, 100, 20), this.clipping_labels[i] + ": " + this.new_clipping[i].ToString("F2"));
        }

        this.new_clipping[0] = GUI.HorizontalSlider(new Rect(100, 120, 500, 20), this.new_clipping[0], 0.0f, 100f);

        this.new_clipping[1] = GUI.HorizontalSlider(new Rect(100, 140, 500, 20), this.new_clipping[1], 0.0f, 100f);

        this.new_clipping[2] = GUI.HorizontalSlider(new Rect(100, 160, 500, 20), this.new_clipping[2], 0.1f, 5f);

    }


    public void Generate()
    {

        // A fresh module is built on every call, so the seeded types get a new seed each time.
        ModuleBase moduleBase;

        switch(noise) {

            case NoiseType.Billow: moduleBase = new Billow(); break;
            case NoiseType.RidgedMultifractal: moduleBase = new RidgedMultifractal(1.0, 2.0, 6, Random.Range(1, 4000000), QualityMode.High); break;
            case NoiseType.Voronoi: moduleBase = new Voronoi(); break;
            case NoiseType.Mix: Perlin p1 = new Perlin(); RidgedMultifractal r1 = new RidgedMultifractal(1.0, 2.0, 6, Random.Range(1, 4000000), QualityMode.High); moduleBase = new Add(p1, r1); break;
            default: moduleBase = new Perlin(); break;

        }
        

        m_noiseMap = new Noise2D(this.resolution, this.resolution, moduleBase);

        Terrain t = GetComponent<Terrain>();
        // The full heightmap is read to get an array of the right size, and every entry is then
        // overwritten.
        float[,] heights = t.terrainData.GetHeights(0, 0, t.terrainData.heightmapWidth, t.terrainData.heightmapHeight);

        for (int i = 0; i < t.terrainData.heightmapWidth; i++)
        {
            for (int j = 0; j < t.terrainData.heightmapHeight; j++)
            {
                // The generator is sampled directly at 0.01 units per heightmap sample in the x–z
                // plane, without using clipping.
                float val = (float)m_noiseMap.Generator.GetValue(new Vector3(i / 100f, 0, j / 100f));
                // Noise is shifted and scaled into 0–1, capped at 1.5 by the clamp, then divided
                // by 10, so heights run from 0 to 0.15 of the terrain height. For example, val 0
                // gives 0.5 / 10 = 0.05.
                heights[i, j] = Mathf.Clamp((val + 1.25f) / 2.5f, 0, 1.5f) / 10.0f;
            }
        }

        t.terrainData.SetHeights(0, 0, heights);


        m_textures[0] = m_noiseMap.GetTexture(LibNoise.Unity.Gradient.Grayscale, false);
        m_textures[0].Apply();



        Gradient grad = new Gradient(Color.white);
        Color randColor1 = new Color(Random.value, Random.value, Random.value);
        // Low noise dims the random hue to 20–30%, and a noise value of 1 gives the full colour.
        grad[-1.0] = randColor1 * 0.2f;
        grad[0.0] = randColor1 * 0.3f;
        grad[0.2] = randColor1 * 0.2f;
        grad[1.0] = randColor1 * 1;

        SplatPrototype[] textures = new SplatPrototype[1];
        textures[0] = new SplatPrototype();

        // Re-samples the noise over a planar range of (size + 10) / 100 per axis to make the splat
        // texture.
        m_noiseMap.GeneratePlanar(0, ((t.terrainData.heightmapWidth + 10) / 100f), 0, ((t.terrainData.heightmapHeight + 10) / 100f));
        textures[0].texture = m_noiseMap.GetTexture(grad, true);
        textures[0].texture.filterMode = FilterMode.Trilinear;
        // Each splat tile spans four times the heightmap dimensions.
        textures[0].tileSize = new Vector2(t.terrainData.heightmapWidth * 4, t.terrainData.heightmapHeight * 4);
        textures[0].tileOffset = new Vector2(0, 0);

        textures[0].texture.Apply(true);
       
        t.terrainData.splatPrototypes = textures;

        List<TreeInstance> trees = new List<TreeInstance>(t.terrainData.treeInstances);

        for (int i = 0; i < trees.Count; i++)
        {

            TreeInstance ins = trees[i];

            // The integer Random.Range excludes its maximum, so heights are 5–11, or 5–26 with a
            // 10% chance. The prototype is 0 or 1.
            ins.heightScale = Random.Range(5, Random.value < 0.1f ? 27 : 12);
            ins.widthScale = 1 + Random.value * 2;
            ins.prototypeIndex = Random.Range(0, 2);

            trees[i] = ins;

        }

        t.terrainData.treeInstances = trees.ToArray();
       

        t.terrainData.RefreshPrototypes();
        t.Flush();

    }

}
