using UnityEngine;

namespace GalriLor
{
    public static class Extensions
	{
        /// <summary>
        /// <para>Checks if 2 double values are similar with small error gap.</para>
        /// <para>Created for double point errors.</para>
        /// </summary>
        public static bool IsAlmostEqual(this double input, double input2)
        {
            return System.Math.Abs(input2 - input) < 0.01;
        }

        /// <summary>
        /// <para>Checks if smaller value is equal or smaller then the bigger value.</para>
        /// <para>Also takes the double point errors in considertaion.</para>
        /// </summary>
        public static bool IsAlmostEqualOrSmaller(this double smaller, double bigger)
        {
            return bigger - smaller > 0 || IsAlmostEqual(smaller, bigger);
        }       
	}
}
