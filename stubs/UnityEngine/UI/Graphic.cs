// Stand-in for the Unity engine (UnityEngine.UI Graphic, MaskableGraphic, Image, Text, VertexHelper): no drawing;
// a dirty graphic is rebuilt at PreRender after LateUpdate, as the canvas would, into its CanvasRenderer's state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

    public class VertexHelper
    {
        public void Clear() { }
        public void FillMesh(Mesh mesh) => mesh.Clear();
    }

    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Mesh s_Mesh;
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [System.NonSerialized] public int materialDirtyCount, verticesDirtyCount;
        bool _vertsDirty, _matDirty;
        CanvasRenderer _cr;

        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public virtual Material defaultMaterial => Canvas.GetDefaultCanvasMaterial();
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set { m_Material = value; SetMaterialDirty(); } }
        public virtual Material materialForRendering => material;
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

        public virtual void SetAllDirty() { SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetVerticesDirty() { _vertsDirty = true; verticesDirtyCount++; }
        public virtual void SetMaterialDirty() { _matDirty = true; materialDirtyCount++; }

        protected override void OnEnable() => SetAllDirty();

        // The canvas's pass before rendering.
        protected virtual void LateUpdate()
        {
            if (_vertsDirty || _matDirty) Rebuild(CanvasUpdate.PreRender);
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (canvasRenderer.cull || update != CanvasUpdate.PreRender) return;
            if (_vertsDirty) { _vertsDirty = false; UpdateGeometry(); }
            if (_matDirty) { _matDirty = false; UpdateMaterial(); }
        }

        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            if (s_Mesh == null) s_Mesh = new Mesh();
            vh.FillMesh(s_Mesh);
            canvasRenderer.SetMesh(s_Mesh);
        }

        protected virtual void UpdateMaterial()
        {
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetAllDirty(); } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); SetVerticesDirty(); } }
        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : base.mainTexture;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
    }
}
