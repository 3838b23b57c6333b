using System;
using System.Globalization;

namespace SystemEx
{
    public static class Ext
    {
        public static double toSafeDouble(this string str)
        {
            double ret;
            // Invariant culture makes "1.5" parse the same on every machine. NumberStyles.Float
            // allows a sign and an exponent but not thousands separators.
            if (!double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out ret))
            {
                throw new FormatException(string.Format("String {0} cannot be converted to double!", str));
            }
            return ret;
        }

        /// <summary>
        /// Safely reads Vector3 from string in format X + " " + Y + " " + Z where X,Y,Z are representations of doubles in Invariant culture.
        /// </summary>
        public static Vector3 fromStringToVec3(this string value)
        {
            // Splits on single spaces, so a double space gives an extra empty part and fails the
            // count check.
            var split = value.Trim().Split(' ');
            if (split.Length != 3)
            {
                throw new FormatException("Vector3 string representation must be 3 space delimited numbers!");
            }
            return new Vector3(
                 split[0].toSafeDouble(),
                 split[1].toSafeDouble(),
                 split[2].toSafeDouble()
                );
        }

        internal static Vector3 ToPublic(this Epicycle.Math.Geometry.Vector3 vec)
        {
            return new Vector3(vec.X, vec.Y, vec.Z);
        }

        public static Vector3 ToVector3(this double[] vec)
        {
            // A null array maps to Vector3.Zero instead of throwing. Only a non-null array of the
            // wrong length throws.
            if (vec == null)
            {
                return Vector3.Zero;
            }

            if (vec.Length != 3)
            {
                throw new ArgumentOutOfRangeException("Vector 3 requires array of 3 double as a source!");
            }

            return new Vector3(vec[0], vec[1], vec[2]);
        }

        /// <summary>
        /// Converts Vector3 into an array of its three doubles X, Y, Z.
        /// </summary>
        public static double[] ToArr3(this Vector3 vec)
        {
            return new []{vec.X,vec.Y,vec.Z};
        }
    }
}
