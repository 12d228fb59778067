/*
 * The aiming arc of the teleport. SetArcData gives it a start point and a direction; DrawArc then
 * follows a ballistic path from there (a straight line when gravity is off), casts each segment with
 * Physics.Raycast and draws the path up to the first hit on its LineRenderer. TeleportManager shows,
 * hides, tints and casts it each frame while a teleport is being aimed.
 */
using UnityEngine;

namespace Core
{
    [RequireComponent(typeof(LineRenderer))]
    public class TeleportArc : MonoBehaviour
    {
        /// <summary>
        /// Launch speed along the aim direction, in meters per second; with the default 10 and 1.5 s
        /// the arc reaches about 10 m on level ground from hand height.
        /// </summary>
        [Tooltip("Launch speed along the aim direction, in meters per second.")]
        [SerializeField] private float arcSpeed = 10f;

        [Tooltip("How many seconds of flight the arc follows before it gives up.")]
        [SerializeField] private float arcDuration = 1.5f;

        [Tooltip("Number of straight segments the arc is cast and drawn with.")]
        [SerializeField] private int segmentCount = 30;

        [Tooltip("Downward acceleration of the arc, in meters per second squared.")]
        [SerializeField] private float gravity = 9.81f;

        [Tooltip("Only colliders on these layers can be teleported onto or block the arc.")]
        [SerializeField] private LayerMask traceLayerMask = Physics.DefaultRaycastLayers;

        private LineRenderer lineRenderer;
        private Vector3 startPosition;
        private Vector3 startVelocity;
        private bool useGravity;
        private bool ignoreHits;

        private void Awake()
        {
            lineRenderer = GetComponent<LineRenderer>();
            lineRenderer.useWorldSpace = true;
            lineRenderer.enabled = false;
        }

        public void Show()
        {
            lineRenderer.enabled = true;
        }

        public void Hide()
        {
            lineRenderer.enabled = false;
        }

        public void SetColor(Color color)
        {
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
        }

        /// <summary>
        /// Sets where the next DrawArc starts and which way it is aimed. When ignoreHits is true the
        /// arc is still drawn but reports no hit, so nothing can be chosen with it.
        /// </summary>
        public void SetArcData(Vector3 position, Vector3 direction, bool gravity, bool ignoreHits)
        {
            startPosition = position;
            startVelocity = direction.normalized * arcSpeed;
            useGravity = gravity;
            this.ignoreHits = ignoreHits;
        }

        /// <summary>
        /// Casts the arc segment by segment and draws it up to the first collider it meets, or in
        /// full when it meets none. Returns true with that hit, or false when nothing was hit.
        /// </summary>
        public bool DrawArc(out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            int segments = Mathf.Max(1, segmentCount);
            lineRenderer.positionCount = segments + 1;
            lineRenderer.SetPosition(0, startPosition);

            Vector3 from = startPosition;
            for (int i = 1; i <= segments; i++)
            {
                Vector3 to = PointAt(arcDuration * i / segments);
                Vector3 segment = to - from;

                RaycastHit segmentHit;
                if (Physics.Raycast(from, segment, out segmentHit, segment.magnitude, traceLayerMask))
                {
                    // The line ends on the surface that stopped it.
                    lineRenderer.positionCount = i + 1;
                    lineRenderer.SetPosition(i, segmentHit.point);
                    if (ignoreHits)
                    {
                        return false;
                    }
                    hitInfo = segmentHit;
                    return true;
                }

                lineRenderer.SetPosition(i, to);
                from = to;
            }
            return false;
        }

        /// <summary>
        /// Where the arc is after the given flight time.
        /// </summary>
        private Vector3 PointAt(float time)
        {
            Vector3 point = startPosition + startVelocity * time;
            if (useGravity)
            {
                point += Vector3.down * (0.5f * gravity * time * time);
            }
            return point;
        }
    }
}
