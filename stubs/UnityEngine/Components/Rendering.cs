// Stand-in for the Unity engine (renderers, Material, Shader, Mesh, Texture, Sprite): plain state, no drawing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        Material _instance;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        // As Unity: first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (_instance == null)
                {
                    _instance = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material((Shader)null);
                    sharedMaterial = _instance;
                }
                return _instance;
            }
            set => sharedMaterial = _instance = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // Unity makes sprites with Sprite.Create; here a test may simply write `new Sprite()`.
    public class Sprite : Object
    {
        public Texture2D texture;
    }
}
