/*
 * Provides stateless maths helpers: tolerance-based equality for floats and vectors, linear
 * remapping of a value from one range to another in float and int forms with optional clamping,
 * and centroids of two points or of lists and arrays of positions or Transforms. The clamped
 * remaps call the unclamped ones and clamp afterwards, and every multi-point centroid sums the
 * components and divides by the count. Empty inputs and zero-width ranges are not guarded, so
 * those cases follow from the arithmetic, as described at each method.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Util{
    /// <summary>
    /// General utility functions
    /// </summary>
    public static class GARTEZA_Util
    {
        // NOTE: Floating point math is really hard, never directly compare floats or doubles as equal
        /// <summary>
        /// Compares if the given floating point is nearly equal to another, to within the given tolerance
        /// Floating point math is really hard, never directly compare floats or doubles as equal
        /// </summary>
        /// <param name="a">Floating point number</param>
        /// <param name="b">Floating point number</param>
        /// <param name="tolerance">Allowable floating point error, abs of given tolerance is taken</param>
        /// <returns>Whether given floating point numbers are nearly equal within tolerance or not</returns>
        public static bool NearlyEqual(float a, float b, float tolerance)
        {
            // Taking the absolute value lets a negative tolerance act like its positive. With a =
            // 1, b = 1.5 and tolerance -0.5, the tolerance becomes 0.5, and |1 - 1.5| = 0.5 passes
            // because the test is <=. A tolerance of 0 reduces to exact equality, and a NaN input
            // makes the comparison false.
            tolerance = Mathf.Abs(tolerance);
            return Mathf.Abs(a - b) <= tolerance;
        }

        /// <summary>
        /// Compares if the given floating point is nearly equal to another, to within the given tolerance
        /// Floating point math is really hard, never directly compare floats or doubles as equal
        /// </summary>
        /// <param name="a">Floating point number</param>
        /// <param name="b">Floating point number</param>
        /// <param name="tolerance">Allowable floating point error, abs of given tolerance is taken, the magnitude of a - b is checked against this</param>
        /// <returns>Whether given floating point numbers are nearly equal within tolerance or not</returns>
        public static bool NearlyEqual( Vector3 a, Vector3 b, float tolerance)
        {
            // The Euclidean distance between the points is compared, so the tolerance is a sphere
            // around a rather than a per-axis bound: (0,0,0) and (3,4,0) are 5 apart and pass with
            // tolerance 5 but fail with 4.9.
            tolerance = Mathf.Abs(tolerance);
            return Vector3.Magnitude(a - b) <= tolerance;
        }

        /// <summary>
        /// This range remapping function returns a number in the new range based on what percent of the way
        /// the given number was in the original range.
        /// Does not clamp the value to be within the new desired range.
        /// </summary>
        /// <param name="num">The number to remap to a new range, these floats must all be passed in as floats and not doubles</param>
        /// <param name="low1">Lowest value of original range</param>
        /// <param name="high1">Highest value of original range</param>
        /// <param name="low2">Lowest value of new target range</param>
        /// <param name="high2">Highest value of new target range</param>
        /// <returns>The target number in the new range, where original range has been scaled by number's percentage in original range</returns>
        public static float RemapRange(float num, float low1, float high1, float low2, float high2)
        {
            // The fraction (num - low1) / (high1 - low1) scales the target width. For example, num
            // 5 in 0–10 mapped to 100–200 gives 100 + 5 * 100 / 10 = 150, and num 15 gives 250
            // since nothing is clamped. If high1 equals low1, the float division yields infinity
            // or NaN.
            return low2 + (num - low1) * (high2 - low2) / (high1 - low1);
        }

        /// <summary>
        /// This range remapping function returns a number in the new range based on what percent of the way
        /// the given number was in the original range.
        /// Clamps to within the new desired range.
        /// </summary>
        /// <param name="num">The number to remap to a new range, these floats must all be passed in as floats and not doubles</param>
        /// <param name="low1">Lowest value of original range</param>
        /// <param name="high1">Highest value of original range</param>
        /// <param name="low2">Lowest value of new target range</param>
        /// <param name="high2">Highest value of new target range</param>
        /// <returns>The target number, clamped to within its new range, where the original range has been scaled by number's percentage in original range</returns>
        public static float RemapRangeClamped(this float num, float low1, float high1, float low2, float high2)
        {
            // Min and Max order the bounds so a reversed target range still clamps. With low2 200
            // and high2 100, num 15 in 0–10 remaps to 50 and is clamped up to 100.
            return Mathf.Clamp(RemapRange(num, low1, high1, low2, high2), Mathf.Min(low2, high2), Mathf.Max(low2, high2));
        }

        /// <summary>
        /// This range remapping function returns a number in the new range based on what percent of the way
        /// the given number was in the original range.
        /// Does not clamp the value to be within the new desired range.
        /// </summary>
        /// <param name="num">The number to remap to a new range, these floats must all be passed in as floats and not doubles</param>
        /// <param name="low1">Lowest value of original range</param>
        /// <param name="high1">Highest value of original range</param>
        /// <param name="low2">Lowest value of new target range</param>
        /// <param name="high2">Highest value of new target range</param>
        /// <returns>The target number in the new range, where original range has been scaled by number's percentage in original range</returns>
        public static int RemapRange(int num, int low1, int high1, int low2, int high2)
        {
            // The product is formed before the division, and integer division truncates toward
            // zero. For example, num 5 in 0–10 mapped to 0–3 gives 5 * 3 / 10 = 15 / 10 = 1, where
            // dividing first would give 0. If high1 equals low1, this throws
            // DivideByZeroException.
            return low2 + (num - low1) * (high2 - low2) / (high1 - low1);
        }

        /// <summary>
        /// This range remapping function returns a number in the new range based on what percent of the way
        /// the given number was in the original range.
        /// Clamps to within the new desired range.
        /// </summary>
        /// <param name="num">The number to remap to a new range, these floats must all be passed in as floats and not doubles</param>
        /// <param name="low1">Lowest value of original range</param>
        /// <param name="high1">Highest value of original range</param>
        /// <param name="low2">Lowest value of new target range</param>
        /// <param name="high2">Highest value of new target range</param>
        /// <returns>The target number, clamped to within its new range, where the original range has been scaled by number's percentage in original range</returns>
        public static int RemapRangeClamped(this int num, int low1, int high1, int low2, int high2)
        {
            // Uses the int overload of Mathf.Clamp, so the result stays an integer within the
            // ordered target bounds.
            return Mathf.Clamp(RemapRange(num, low1, high1, low2, high2), Mathf.Min(low2, high2), Mathf.Max(low2, high2));
        }

        /// <summary>
        /// Find the centriod of two passed in positions from other objects
        /// </summary>
        /// <param name="vector1">The position of one given point</param>
        /// <param name="vector2">The position of another given point</param>
        /// <returns>A Vector3 in between the two passed in points</returns>
        public static Vector3 Centroid(Vector3 vector1, Vector3 vector2)
        {
            // Averages each component of the two points, giving the midpoint: (0,0,0) and (2,4,6)
            // give (1,2,3).
            return new Vector3((vector1.x + vector2.x) * 0.5f, (vector1.y + vector2.y) * 0.5f, (vector1.z + vector2.z) * 0.5f);
        }

        /// <summary>
        /// Find the centriod of a given list of Vector3 objects
        /// </summary>
        /// <param name="vectorsList">List of Vector3 objects</param>
        /// <returns>A Vector3 of the centroid of the group</returns>
        public static Vector3 Centroid(List<Vector3> vectorsList)
        {
            Vector3 meanPosition = Vector3.zero;

            // Sums all positions first and divides once at the end, so the result is their
            // arithmetic mean.
            for(int i = 0; i < vectorsList.Count; i++ )
            {
                meanPosition += vectorsList[i];
            }

            // With an empty list, Count is 0 and each component becomes 0 / 0, which is NaN in
            // float.
            return new Vector3(meanPosition.x / vectorsList.Count, meanPosition.y / vectorsList.Count, meanPosition.z / vectorsList.Count);
        }

        /// <summary>
        /// Find the centriod of a given array of Vector3 objects
        /// </summary>
        /// <param name="vectorsArray">Array of Vector3 objects</param>
        /// <returns>A Vector3 of the centroid of the group</returns>
        public static Vector3 Centroid(Vector3[] vectorsArray)
        {
            Vector3 meanPosition = Vector3.zero;

            for (int i = 0; i < vectorsArray.Length; i++)
            {
                // Same sum-then-divide as the list overload; an empty array likewise yields NaN
                // components.
                meanPosition += vectorsArray[i];
            }

            return new Vector3(meanPosition.x / vectorsArray.Length, meanPosition.y / vectorsArray.Length, meanPosition.z / vectorsArray.Length);
        }

        /// <summary>
        /// Find the centriod of a given list of Transform objects
        /// </summary>
        /// <param name="transformsList">List of Transform objects</param>
        /// <returns>A Vector3 of the centroid of the group</returns>
        public static Vector3 Centroid(List<Transform> transformsList)
        {
            Vector3 meanPosition = Vector3.zero;

            for (int i = 0; i < transformsList.Count; i++)
            {
                // Reads each Transform's world-space position at call time, so the result reflects
                // where the objects are now.
                meanPosition += transformsList[i].position;
            }

            // An empty list gives NaN components, as with the Vector3 overloads.
            return new Vector3(meanPosition.x / transformsList.Count, meanPosition.y / transformsList.Count, meanPosition.z / transformsList.Count);
        }

        /// <summary>
        /// Find the centriod of a given array of Transform objects
        /// </summary>
        /// <param name="transformsArray">Array of Transform objects</param>
        /// <returns>A Vector3 of the centroid of the group</returns>
        public static Vector3 Centroid(Transform[] transformsArray)
        {
            Vector3 meanPosition = Vector3.zero;

            // Matches the Transform list overload but iterates an array; an empty array gives NaN
            // components.
            for (int i = 0; i < transformsArray.Length; i++)
            {
                meanPosition += transformsArray[i].position;
            }

            return new Vector3(meanPosition.x / transformsArray.Length, meanPosition.y / transformsArray.Length, meanPosition.z / transformsArray.Length);
        }
    }
}
