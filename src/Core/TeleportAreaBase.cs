/*
 * Base class for teleport targets, which register with the TeleportManager on enable and
 * unregister on destroy. Subclasses supply highlighting, tint alpha and the activation test from
 * the player position, and may override three visibility flags.
 */
using UnityEngine;

namespace Core
{
    public abstract class TeleportAreaBase : MonoBehaviour
    {
        [Tooltip("Is this teleport zone or hotspot enabled and an option for navigation?")]
        [SerializeField]
        public bool Enabled = true;

        [HideInInspector] 
        public TeleportAreaType teleportAreaType = TeleportAreaType.None;

        /// <summary>
        /// Fetched lazily through the singletons; either may stay null if no such object is in the
        /// scene.
        /// </summary>
        protected TeleportManager teleportManager;
        protected PlatformManager platformManager;

        public abstract void Highlight(bool highlight);

        public abstract void SetAlpha(float tintAlpha);

        public abstract bool ShouldActivate(Vector3 playerPosition);

        public virtual bool ShowMarkerOnHighlight => true;

        public virtual bool ShouldHideForMobile => true;

        public virtual bool ShouldAlwaysBeVisible => true;

        /// <summary>
        /// Subclasses overriding this must call it, or the area never registers with the manager or
        /// gets its managers.
        /// </summary>
        public virtual void OnEnable()
        {
            if (teleportManager == null)
            {
                teleportManager = Singleton<TeleportManager>.Instance;
            }

            if (teleportManager != null)
            {
                teleportManager.AddTeleportArea(this);
            }

            if (platformManager == null)
            {
                platformManager = Singleton<PlatformManager>.Instance;
            }

            // Non-mesh colliders become triggers. Mesh colliders are left unchanged.
            if (GetComponent<Collider>() != null &&
                !GetComponent<MeshCollider>())
            {
                GetComponent<Collider>().isTrigger = true;
            }
        }

        /// <summary>
        /// Unregisters only on destroy, not on disable.
        /// </summary>
        public virtual void OnDestroy()
        {
            if (teleportManager != null)
            {
                teleportManager.RemoveTeleportArea(this);
            }
        }
        
    }
}
