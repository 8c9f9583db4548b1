/*
 * Draws scrolling LibNoise clouds onto this object's renderer and changes their detail in response
 * to the player's power. Start sets a viewport of x offset, y offset and zoom, then builds the
 * first texture. Each Update nudges the target x offset, copies any changed target values into the
 * viewport and calls Generate once. Generate reuses one noise module and one set of random colours
 * until the module is cleared, samples a square window whose half-width is 0.5 / zoom, and colours
 * it with a coloured or grey gradient depending on complexity. Affect steps complexity down or up;
 * at 1 the renderer and collider are switched off, which also stops Generate from working.
 */
using UnityEngine;
using LibNoise.Unity;
using LibNoise.Unity.Generator;
using LibNoise.Unity.Operator;


public class ApplyCloud : Affector {

    private Noise2D m_noiseMap;
    
    /// <summary>
    /// Width and height in pixels of the generated cloud texture.
    /// </summary>
    public int resolution = 64;

    public NoiseType noise = NoiseType.RidgedMultifractal;


    /// <summary>
    /// Only element 0 is used; it holds the texture currently shown on the material.
    /// </summary>
    private Texture2D[] m_textures = new Texture2D[3];

    /// <summary>
    /// clipping is the window that Generate samples, and new_clipping is the target that Update and
    /// the sliders write; a value is copied across only when the two differ. Index 0 is the x
    /// offset, 1 the y offset and 2 the zoom.
    /// </summary>
    private float[] clipping;
    private float[] new_clipping;

    private string[] clipping_labels;


    /// <summary>
    /// Generate builds a new module and new random colours only while this is null; the OnGUI noise
    /// buttons clear it.
    /// </summary>
    private ModuleBase moduleBase;

    private Color randColor1;

    private Color randColor2;

    private Color randColor3;

    private bool enableGui = false;

    private bool genGrad = false;

    private Gradient coloredGrad;
    private Gradient monocromeGrad;

    // Use this for initialization
    public override void Start()
    {

        base.Start();

        this.clipping = new float[] { 0.0f, 0.0f, 1f };
        // The zoom target of 10 differs from clipping's 1, so the first Update copies it across
        // and regenerates with a window half-width of 0.05 instead of 0.5.
        this.new_clipping = new float[] { 0.0f, 0.0f, 10f };
        this.clipping_labels = new string[] { "horizontal offset", "vertical offset", "zoom" };

        

        this.Generate();

    }

    public override void Update()
    {

        base.Update();

        // The integer Random.Range excludes 20, so each frame adds 0.0001 to 0.0019 to the target
        // x offset; the offset therefore changes and the clouds scroll with a rebuild almost every
        // frame.
        this.new_clipping[0] += Random.Range(1, 20) / 10000.0f;

        bool changed = false;
        for (int i = 0; i < 3; i++)
        {
            // Every changed axis is applied, then the texture is rebuilt once.
            if (this.clipping[i] != this.new_clipping[i]) {
                this.clipping[i] = this.new_clipping[i];
                changed = true;
            }
            
        }
        if (changed)
        {
            Generate();
        }
       


    }

    public void OnGUI()
    {
        if (!enableGui)
        {
            return;
        }

        int count = 0;
        string[] names = System.Enum.GetNames(typeof(NoiseType));

        foreach(string name in names)
        {

            if (GUI.Button(new Rect(0, count, 125, 20), name))
            {

                this.noise = (NoiseType)System.Enum.Parse(typeof(NoiseType), name);
                this.moduleBase = null;
                Generate();

            }

            count += 20;

        }

        for (int i = 0; i < 3; i++)
        {
            GUI.Label(new Rect(5, i * 20 + 120, 100, 20), this.clipping_labels[i] + ": " + this.new_clipping[i].ToString("F2"));
        }

        // The zoom slider's minimum of 0.01 keeps 0.5 / zoom in Generate finite.
        this.new_clipping[0] = GUI.HorizontalSlider(new Rect(100, 120, 500, 20), this.new_clipping[0], 0.0f, 100f);

        this.new_clipping[1] = GUI.HorizontalSlider(new Rect(100, 140, 500, 20), this.new_clipping[1], 0.0f, 100f);

        this.new_clipping[2] = GUI.HorizontalSlider(new Rect(100, 160, 500, 20), this.new_clipping[2], 0.01f, 100f);

    }


    public void Generate()
    {

        // After complexity reaches 1 the renderer is off, and every call, including the per-frame
        // one from Update, returns here.
        if (!this.renderer.enabled)
        {
            return;
        }

        if (moduleBase == null)
        {

            switch (noise)
            {

                case NoiseType.Billow: moduleBase = new Billow(); break;
                // The Perlin and RidgedMultifractal modules get a random seed, while Billow,
                // Voronoi and Mix use default constructors.
                case NoiseType.RidgedMultifractal: moduleBase = new RidgedMultifractal(1.0, 2.0, 6, Random.Range(1, 4000000), QualityMode.High); break;
                case NoiseType.Voronoi: moduleBase = new Voronoi(); break;
                case NoiseType.Mix: Perlin p1 = new Perlin(); RidgedMultifractal r1 = new RidgedMultifractal(); moduleBase = new Add(p1, r1); break;
                default: moduleBase = new Perlin(1.0, 2.0, 0.5, 6, Random.Range(1, 4000000), QualityMode.High); break;

            }

            // randColor1 has alpha 0 and randColor2 is the same hue at alpha 0.7, so this colour
            // fades in; randColor3 is a second hue at alpha 0.8.
            randColor1 = new Color(Random.value, Random.value, Random.value, 0);
            randColor2 = randColor1;
            randColor2.a = 0.7f;
            randColor3 = new Color(Random.value, Random.value, Random.value, 0.8f);

        }

        m_noiseMap = new Noise2D(this.resolution, this.resolution, moduleBase);
        // The window is centred on (clipping[0], clipping[1]) with side 1 / zoom. For example, at
        // zoom 10 and x offset 0.3, x spans 0.25 to 0.35.
        m_noiseMap.GeneratePlanar(
            this.clipping[0] - (0.5 / this.clipping[2]),
            this.clipping[0] + (0.5 / this.clipping[2]),
            this.clipping[1] - (0.5 / this.clipping[2]),
            this.clipping[1] + (0.5 / this.clipping[2]) 
        );


        // genGrad stays false in the code shown, so both gradients are rebuilt on each call from
        // the current random colours.
        if (!genGrad)
        {
            coloredGrad = new Gradient(Color.white);
            // A noise value of -1 maps to transparent white, and from 0 upward colour and alpha
            // rise, so low noise shows as clear sky.
            coloredGrad[-1.0] = new Color(1, 1, 1, 0);
            coloredGrad[0.0] = randColor1;
            coloredGrad[0.7] = randColor2;
            coloredGrad[1.0] = randColor3;

            monocromeGrad = new Gradient(Color.white);
            monocromeGrad[-1.0] = new Color(1, 1, 1, 0);
            monocromeGrad[0.0] = new Color(0.2f, 0.2f, 0.2f, 0);
            monocromeGrad[0.7] = new Color(0.4f, 0.4f, 0.4f, 0.7f);
            monocromeGrad[1.0] = new Color(1, 1, 1, 0.8f);

        }

        // The last frame's texture is freed before it is replaced.
        Destroy(m_textures[0]);
        // Complexity above 2 selects the coloured gradient; complexity 2 or lower selects the grey
        // one.
        m_textures[0] = m_noiseMap.GetTexture(complexity > 2 ? coloredGrad : monocromeGrad, false);

        m_noiseMap.Border = 0.0f;

        m_textures[0].Apply();

        renderer.material.mainTexture = m_textures[0];

    } 

    /// <summary>
    /// Power -4 or lower lowers complexity unless it is already 1, and power -3 lowers it only
    /// while it is above 2. Positive power within 50 units raises 2 to 3. For example, from the
    /// default 4, two -3 hits reach 2, and after that only a -4 hit reaches 1. The method returns
    /// false when no step applies.
    /// </summary>
    public override bool Affect(int power, RaycastHit hit)
    {

        if (power <= -4 && complexity != 1)
        {
            complexity--;
        }
        else if (power <= -3 && complexity > 2)
        {
            complexity--;
        }
        else if (power > 0 && complexity == 2 && hit.distance < 50f)
        {
            complexity++;
        }
        else
        {
            return false;
        }


        switch (complexity)
        {
            case 1:
                // At 1 the cloud is hidden, and with its collider disabled raycasts can no longer
                // hit it.
                this.renderer.enabled = false;
                this.collider.enabled = false;
                break;
            case 2:
                break;
        }

        return true;

    }

}
