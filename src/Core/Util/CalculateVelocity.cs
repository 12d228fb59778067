/*
 * Records how this object moves between BeginRecordingVelocity and FinishRecordingVelocity, one
 * step a frame, and gives the average linear velocity and the average angular velocity (radians
 * per second) of the latest recorded steps. RPC_Physics uses it to throw a released object with the
 * hand's motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Util
{
    public class CalculateVelocity : MonoBehaviour
    {
        /// <summary>
        /// Only the latest steps count, so a throw follows the last flick of the hand rather than
        /// the whole time the object was held.
        /// </summary>
        private const int maxSamples = 10;

        private readonly List<Vector3> velocitySamples = new List<Vector3>();
        private readonly List<Vector3> angularVelocitySamples = new List<Vector3>();

        private IEnumerator ie_recordCoroutine;
        /// <summary>
        /// The setter stops any recording already running before keeping the new one.
        /// </summary>
        private IEnumerator IE_RecordCoroutine
        {
            get
            {
                return ie_recordCoroutine;
            }
            set
            {
                if (ie_recordCoroutine == null)
                {
                    ie_recordCoroutine = value;
                }
                else
                {
                    StopCoroutine(ie_recordCoroutine);
                    ie_recordCoroutine = null;
                    ie_recordCoroutine = value;
                }
            }
        }

        /// <summary>
        /// Forgets earlier steps and records a step each frame from now on.
        /// </summary>
        public void BeginRecordingVelocity()
        {
            velocitySamples.Clear();
            angularVelocitySamples.Clear();
            IE_RecordCoroutine = RecordVelocity();
            StartCoroutine(IE_RecordCoroutine);
        }

        /// <summary>
        /// Stops recording; the recorded steps stay for the averages.
        /// </summary>
        public void FinishRecordingVelocity()
        {
            IE_RecordCoroutine = null;
        }

        public Vector3 GetVelocityAverage()
        {
            return Average(velocitySamples);
        }

        public Vector3 GetAngularVelocityAverage()
        {
            return Average(angularVelocitySamples);
        }

        private IEnumerator RecordVelocity()
        {
            Vector3 lastPosition = transform.position;
            Quaternion lastRotation = transform.rotation;

            while (true)
            {
                yield return null;

                float dt = Time.deltaTime;
                if (dt <= 0f)
                {
                    continue;
                }

                // The turn of this step as an axis scaled by its angle: for example 3 degrees in a
                // 1/60 s frame about Y gives (0, 3.14, 0) rad/s.
                float angle;
                Vector3 axis;
                (transform.rotation * Quaternion.Inverse(lastRotation)).ToAngleAxis(out angle, out axis);

                AddSample(velocitySamples, (transform.position - lastPosition) / dt);
                AddSample(angularVelocitySamples, axis * (angle * Mathf.Deg2Rad / dt));

                lastPosition = transform.position;
                lastRotation = transform.rotation;
            }
        }

        private static void AddSample(List<Vector3> samples, Vector3 sample)
        {
            samples.Add(sample);
            if (samples.Count > maxSamples)
            {
                samples.RemoveAt(0);
            }
        }

        private static Vector3 Average(List<Vector3> samples)
        {
            if (samples.Count == 0)
            {
                return Vector3.zero;
            }

            Vector3 sum = Vector3.zero;
            foreach (Vector3 sample in samples)
            {
                sum += sample;
            }
            return sum / samples.Count;
        }
    }
}
