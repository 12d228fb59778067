/*
 * Teleport hotspot whose renderer swaps between visible and highlighted materials. The tethered or
 * mobile variant is taken from the TeleportManager according to the platform. Its tint alpha can
 * be scaled down from the material's own value, except while highlighted.
 */
using UnityEngine;

namespace Core
{
    public class TeleportHotspot : TeleportAreaBase
    {
        private MeshRenderer mesh;

        private int tintColorID;

        private Color tintColor = Color.clear;

        private float defaultTintAlpha;

        private bool highlighted;

        void Awake()
        {
            teleportAreaType = TeleportAreaType.Hotspot;

            // Assigns the area type before any Start runs.
            mesh = GetComponent<MeshRenderer>();
        }

        void Start()
        {
            if (platformManager != null)
            {
                // Skips the visible material if Highlight(true) already ran before Start, so an
                // early highlight is kept.
                if (!highlighted)
                {
                    mesh.material = platformManager.IsTethered
                        ? teleportManager.HotspotVisibleMaterial
                        : teleportManager.HotspotMobileVisibleMaterial;
                }

                // The default alpha is captured once from the visible material, even after an
                // early highlight. SetAlpha scales against it, and tintColorID is only set inside
                // this platformManager check.
                tintColorID = Shader.PropertyToID("_TintColor");
                tintColor = (platformManager.IsTethered
                    ? teleportManager.HotspotVisibleMaterial
                    : teleportManager.HotspotMobileVisibleMaterial).GetColor(tintColorID);
                defaultTintAlpha = tintColor.a;
            }
        }

        /// <summary>
        /// Without a PlatformManager only the highlighted flag changes and the material stays as it
        /// is.
        /// </summary>
        public override void Highlight(bool highlight)
        {
            if (highlight)
            {
                highlighted = true;
                if (platformManager != null)
                {
                    mesh.material = platformManager.IsTethered
                        ? teleportManager.HotspotHighlightedMaterial
                        : teleportManager.HotspotMobileHighlightedMaterial;
                }
            }
            else
            {
                highlighted = false;
                if (platformManager != null)
                {
                    mesh.material = platformManager.IsTethered
                        ? teleportManager.HotspotVisibleMaterial
                        : teleportManager.HotspotMobileVisibleMaterial;
                }
            }
        }

        public override void SetAlpha(float tintAlpha)
        {
            if (!highlighted)
            {
                // RemapRangeClamped gets the 0 to 1 input range and the 0 to defaultTintAlpha
                // output range. Reading mesh.material gives this renderer its own material
                // instance, so other hotspots keep their tint.
                tintColor.a = Util.GARTEZA_Util.RemapRangeClamped(tintAlpha, 0, 1, 0, defaultTintAlpha);
                mesh.material.SetColor(tintColorID, tintColor);
            }
        }

        public override bool ShouldActivate(Vector3 playerPosition)
        {
            // Example: a player 0.8 m away gives false, and 1.5 m gives true.
            return (Vector3.Distance(transform.position, playerPosition) > 1f);
        }

        public override bool ShowMarkerOnHighlight => false;

        public override bool ShouldHideForMobile => false;
    }
}
