/*
 * Shows a prebuilt mesh on a UGUI canvas. The graphic generates no vertices of its own and instead
 * hands sharedMesh to the CanvasRenderer, and an optional texture overrides the material's
 * texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace DragonBones
{
    /** - UGUI 显示对象。 */
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(CanvasRenderer), typeof(RectTransform))]
    public class UnityUGUIDisplay : MaskableGraphic
    {
        [HideInInspector]
        public Mesh sharedMesh;


        private Texture _texture;

        public override Texture mainTexture
        {
            get
            {
                // Uses the material's texture when no texture has been set.
                return _texture == null ? material.mainTexture : _texture;
            }
        }
        /** - 渲染贴图。 */
        public Texture texture
        {
            get
            {
                return _texture;
            }
            set
            {
                // Skips equal assignments so the material is not marked dirty again.
                if (_texture == value)
                {
                    return;
                }

                _texture = value;
                SetMaterialDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Leaves the generated vertex data empty; the visible geometry comes only from
            // sharedMesh.
            vh.Clear();
        }

        public override void Rebuild(CanvasUpdate update)
        {
            base.Rebuild(update);

            if (canvasRenderer.cull)
            {
                return;
            }

            if (update == CanvasUpdate.PreRender)
            {
                canvasRenderer.SetMesh(sharedMesh);
            }
        }
        private void Update()
        {
            // Pushes the mesh every frame, in edit mode as well, so changes to sharedMesh show up
            // without waiting for a rebuild.
            canvasRenderer.SetMesh(sharedMesh);
        }
       
    }

}
