// Stand-in for the Unity engine (renderers, Material, Shader, Mesh, Texture, Sprite): plain state, no drawing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool _enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        Material _instance;
        public bool enabled { get => _enabled; set => _enabled = value; }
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

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
    }

    public class Mesh : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    // Unity makes sprites with Sprite.Create; here a test may simply write `new Sprite()`.
    public class Sprite : Object
    {
        public Texture2D texture;
    }
}
