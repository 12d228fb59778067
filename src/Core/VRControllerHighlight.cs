/*
 * Draws a hover highlight for a hand by copying the hand's mesh onto a child object that renders
 * with a highlight material. Start builds that child once, taking the mesh from the hand's own
 * MeshFilter and leaving the child's renderer off. ShowHighlight turns the renderer on only when
 * HandManager reports the matching hand as empty, and HideHighlight turns it off in every case.
 * The hand side comes from the parent VRController, and Start must run before the show and hide
 * calls have any effect.
 */
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Highlight a hand if it is detected as being hovered over what the user can pick up
    /// VRController.cs uses this script
    /// </summary>
    public class VRControllerHighlight : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the Inspector; it becomes the child renderer's material, so it decides how
        /// the highlight looks.
        /// </summary>
        public Material HighlightMaterial;
        MeshFilter meshFilter;
        private VRController thisVRControllerParent;
        private HandManager handManager;

        /// <summary>
        /// These are created in Start and stay null until then, which is why ShowHighlight and
        /// HideHighlight check the renderer for null.
        /// </summary>
        MeshFilter childMeshFilter;
        MeshRenderer childMeshRenderer;
        GameObject child;

        void Start()
        {
            // Get parant
            thisVRControllerParent = GetComponentInParent<VRController>();
            handManager = Singleton<HandManager>.Instance;

            if (child == null)
            {
                // Make empty child
                child = new GameObject("HandHighlight");
                // Attach to this hand
                child.transform.SetParent(gameObject.transform, false);

                // Get Mesh information from Parent
                meshFilter = GetComponent<MeshFilter>();

                // Create mesh renderer and filter for the slightly larger child
                childMeshFilter = child.AddComponent<MeshFilter>();
                childMeshRenderer = child.AddComponent<MeshRenderer>();

                // Apply Mesh Filter and Renderer to Child
                childMeshFilter.mesh = meshFilter.mesh;
                // Shadows are off so the overlaid copy of the hand neither casts nor receives
                // shadows.
                childMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                childMeshRenderer.receiveShadows = false;
                childMeshRenderer.material = HighlightMaterial;
                // Starts hidden; only ShowHighlight turns it on.
                childMeshRenderer.enabled = false;
            }
        }

        /// <summary>
        /// For use in other scripts, currently just VRController.cs
        /// </summary>
        public void ShowHighlight()
        {
            // Only highlight if the appropriate hand is vacant
            switch (thisVRControllerParent.Hand)
            {
                // Nodes other than LeftHand and RightHand match no case, which leaves the
                // highlight off.
                case UnityEngine.XR.XRNode.LeftHand:
                    if (!handManager.LeftIsHolding && childMeshRenderer != null)
                    {
                        childMeshRenderer.enabled = true;
                    }
                    break;
                case UnityEngine.XR.XRNode.RightHand:
                    if (!handManager.RightIsHolding && childMeshRenderer != null)
                    {
                        childMeshRenderer.enabled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// For use in other scripts, currently just VRController.cs
        /// </summary>
        public void HideHighlight()
        {
            // ATTN: No need to multiply bool check by the holding the other hand, because if the other hand is already holding something, you cannot possibly be picking or not picking something at the same time, thus only one hand's highlight is ever turned on
            // Turn off the highlight
            if (childMeshRenderer != null)
            {
                childMeshRenderer.enabled = false;
            }
        }
    }
}
