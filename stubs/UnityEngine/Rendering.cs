// Stand-in for the Unity engine, which can't run here: what is drawn, heard and seen. Nothing is
// rendered; the host reads these components to print the screen as text.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };

        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Vector3 start, end;

        public void SetPosition(int index, Vector3 position)
        {
            if (index == 0)
            {
                start = position;
            }
            else
            {
                end = position;
            }
        }
    }

    public class Material
    {
        /// <summary>
        /// The shader's colours by property name; color is "_Color".
        /// </summary>
        public Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        public Texture mainTexture;
        public int renderQueue = 2000;

        public Color color { get { return colors["_Color"]; } set { colors["_Color"] = value; } }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Coordinates outside the texture wrap around, as with Unity's default wrap mode.
        int Index(int x, int y) { return ((y % height + height) % height) * width + (x % width + width) % width; }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }

        /// <summary>
        /// Uploads the pixels to the graphics card in Unity; here SetPixel already holds them.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    public class Light : Component
    {
        public Color color = Color.white;
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// How often the sound was started, so the host can tell what a player would hear.
        /// </summary>
        public int plays;

        public void Play() { plays++; }
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    /// <summary>
    /// A 60° perspective over Screen's size, from its object's position and rotation.
    /// </summary>
    public class Camera : Component
    {
        public Color backgroundColor;

        public static Camera mainCamera
        {
            get
            {
                GameObject found = Engine.objects.Find(o => o.activeInHierarchy && o.GetComponent<Camera>());
                return found ? found.GetComponent<Camera>() : null;
            }
        }

        static float HalfHeight { get { return (float)System.Math.Tan(System.Math.PI / 6); } }
        static float HalfWidth { get { return HalfHeight * Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * HalfWidth, (position.y / Screen.height * 2 - 1) * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>
        /// The pixel where a point is seen, origin bottom left; z is its depth, negative behind the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / local.z / HalfWidth + 1) / 2 * Screen.width, (local.y / local.z / HalfHeight + 1) / 2 * Screen.height, local.z);
        }
    }

    public class Terrain : Component
    {
        public TerrainData terrainData;

        /// <summary>
        /// Redraws the terrain in Unity; here its data is read as it is.
        /// </summary>
        public void Flush() { }

        /// <summary>
        /// The world height of the surface under a point, or minus infinity off the terrain.
        /// </summary>
        internal float Surface(Vector3 point)
        {
            Vector3 size = terrainData.size, origin = transform.position;
            float x = (point.x - origin.x) / size.x * (terrainData.heightmapWidth - 1), z = (point.z - origin.z) / size.z * (terrainData.heightmapHeight - 1);
            if (x < 0 || z < 0 || x > terrainData.heightmapWidth - 1 || z > terrainData.heightmapHeight - 1)
            {
                return float.NegativeInfinity;
            }
            int i = System.Math.Min((int)x, terrainData.heightmapWidth - 2), j = System.Math.Min((int)z, terrainData.heightmapHeight - 2);
            float fx = x - i, fz = z - j;
            float[,] h = terrainData.heights;
            float near = h[j, i] + (h[j, i + 1] - h[j, i]) * fx, far = h[j + 1, i] + (h[j + 1, i + 1] - h[j + 1, i]) * fx;
            return origin.y + (near + (far - near) * fz) * size.y;
        }
    }

    /// <summary>
    /// A square heightmap of values 0 to 1, indexed [z, x], scaled by size.
    /// </summary>
    public class TerrainData
    {
        internal float[,] heights = new float[0, 0];
        public Vector3 size;
        public TreeInstance[] treeInstances = new TreeInstance[0];
        public SplatPrototype[] splatPrototypes = new SplatPrototype[0];

        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            set { heights = new float[value, value]; }
        }

        public int heightmapWidth { get { return heights.GetLength(1); } }
        public int heightmapHeight { get { return heights.GetLength(0); } }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            float[,] part = new float[height, width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    part[y, x] = heights[yBase + y, xBase + x];
                }
            }
            return part;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
            {
                for (int x = 0; x < values.GetLength(1); x++)
                {
                    heights[yBase + y, xBase + x] = values[y, x];
                }
            }
        }

        /// <summary>
        /// Reloads the prototypes' art in Unity; here they are read as they are.
        /// </summary>
        public void RefreshPrototypes() { }
    }

    /// <summary>
    /// A tree, placed by its position as a fraction of the terrain's size.
    /// </summary>
    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale, heightScale;
        public int prototypeIndex;
    }

    public class SplatPrototype
    {
        public Texture2D texture;
        public Vector2 tileSize, tileOffset;
    }
}
