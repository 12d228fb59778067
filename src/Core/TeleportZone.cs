/*
 * Zone-type teleport area: a mesh whose material switches between visible and highlighted variants
 * for tethered or mobile platforms. Its tint alpha can be faded up to the material's original
 * value. It always accepts activation and never counts as an always-visible area.
 */
using Core.Util;
using UnityEngine;

namespace Core
{
    public class TeleportZone : TeleportAreaBase
    {
        private Color tintColor = Color.clear; 
        private MeshRenderer mesh;
        private int tintColorID;
        private float defaultTintAlpha;
        private bool highlighted;

        private void Awake()
        {
            // Set in Awake so the type is in place before the manager reads it on release.
            teleportAreaType = TeleportAreaType.Zone;
            mesh = GetComponent<MeshRenderer>();
        }

        /// <summary>
        /// Skips the material swap if Highlight already ran, and records the visible material's
        /// tint and alpha as the ceiling for SetAlpha.
        /// </summary>
        private void Start()
        {
            if (platformManager != null)
            {
                if (!highlighted)
                    mesh.material = platformManager.IsTethered ? teleportManager.ZoneVisibleMaterial : teleportManager.ZoneMobileVisibleMaterial;

                tintColorID = Shader.PropertyToID("_TintColor");
                tintColor = (platformManager.IsTethered ? teleportManager.ZoneVisibleMaterial : teleportManager.ZoneMobileVisibleMaterial).GetColor(tintColorID);
                defaultTintAlpha = tintColor.a;
            }
        }

        public override void Highlight(bool highlight)
        {
            if(highlight)
            {
                highlighted = true;
                if (platformManager != null)
                {
                    mesh.material = platformManager.IsTethered ? teleportManager.ZoneHighlightedMaterial : teleportManager.ZoneMobileHighlightedMaterial;
                }
            }
            else
            {
                highlighted = false;

                if (platformManager != null)
                {
                    mesh.material = platformManager.IsTethered ? teleportManager.ZoneVisibleMaterial : teleportManager.ZoneMobileVisibleMaterial;
                }
            }
        }

        /// <summary>
        /// Ignored while highlighted so the highlighted material keeps its own tint; otherwise the
        /// 0 to 1 fade value is remapped onto 0 up to the recorded alpha.
        /// </summary>
        public override void SetAlpha(float tintAlpha)
        {
            if (!highlighted)
            {
                tintColor.a = GARTEZA_Util.RemapRangeClamped(tintAlpha, 0, 1, 0, defaultTintAlpha);
                mesh.material.SetColor(tintColorID, tintColor);
            }
        }

        public override bool ShouldActivate(Vector3 playerPosition)
        {
            return true;
        }

        public override bool ShouldAlwaysBeVisible
        {
            get
            {
                return false;
            }
        }
    }
}
