// Stand-in for the Unity engine (Canvas, CanvasRenderer): nothing is drawn; the renderer keeps what it was given.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        public bool cull;
        public Mesh mesh;
        public int setMeshCount;
        public Material material;
        public Texture texture;
        public void SetMesh(Mesh mesh) { this.mesh = mesh; setMeshCount++; }
        public void SetMaterial(Material material, int index) => this.material = material;
        public void SetTexture(Texture texture) => this.texture = texture;
        public void Clear() => mesh = null;
    }
}
