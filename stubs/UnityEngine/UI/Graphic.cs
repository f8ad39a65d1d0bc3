// Stand-in for the Unity engine (UnityEngine.UI Graphic, MaskableGraphic, Image, Text, VertexHelper): no drawing;
// a dirty graphic is rebuilt at PreRender after LateUpdate, as the canvas would, into its CanvasRenderer's state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Only the pass before rendering is run here.
    public enum CanvasUpdate { PreRender }

    public class VertexHelper
    {
        public void Clear() { }
    }

    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material _uiMaterial;
        [SerializeField] Material _material;
        [SerializeField] Color _color = Color.white;
        [System.NonSerialized] public int materialDirtyCount;
        bool _shapeDirty, _matDirty;
        CanvasRenderer _cr;
        Mesh _mesh;

        public virtual Color color { get => _color; set { _color = value; _shapeDirty = true; } }
        // With none set, one plain material shared by all UI.
        public virtual Material material
        {
            get => _material != null ? _material : _uiMaterial ??= new Material((Shader)null);
            set { _material = value; SetMaterialDirty(); }
        }
        public virtual Texture mainTexture => material.mainTexture;

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (_cr == null) _cr = GetComponent<CanvasRenderer>();
                if (_cr == null) _cr = gameObject.AddComponent<CanvasRenderer>();
                return _cr;
            }
        }

        public virtual void SetMaterialDirty() { _matDirty = true; materialDirtyCount++; }

        protected override void OnEnable() { _shapeDirty = true; SetMaterialDirty(); }

        // The canvas's pass before rendering.
        protected virtual void LateUpdate()
        {
            if (_shapeDirty || _matDirty) Rebuild(CanvasUpdate.PreRender);
        }

        // The shape goes to the renderer as this graphic's own mesh (no vertices are kept), then material and texture.
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (canvasRenderer.cull) return;
            if (_shapeDirty)
            {
                _shapeDirty = false;
                OnPopulateMesh(new VertexHelper());
                canvasRenderer.SetMesh(_mesh ??= new Mesh());
            }
            if (_matDirty)
            {
                _matDirty = false;
                canvasRenderer.SetMaterial(material, 0);
                canvasRenderer.SetTexture(mainTexture);
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();

        protected void ShapeChanged() => _shapeDirty = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite _sprite;
        [SerializeField] float _fillAmount = 1f;
        public Sprite sprite { get => _sprite; set { _sprite = value; ShapeChanged(); SetMaterialDirty(); } }
        public float fillAmount { get => _fillAmount; set { _fillAmount = System.Math.Clamp(value, 0f, 1f); ShapeChanged(); } }
        public override Texture mainTexture => _sprite != null ? _sprite.texture : base.mainTexture;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string _text = "";
        public virtual string text { get => _text; set { _text = value ?? ""; ShapeChanged(); } }
    }
}
