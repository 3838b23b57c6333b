/*
 * XML-serializable 3D vector that delegates storage and arithmetic to an Epicycle vector in _imp.
 * Sum, difference and cross product produce new public vectors through ToPublic. Equality compares
 * the three coordinates exactly, and the hash code is built from the same three values, so equal
 * vectors hash alike.
 */
using System;
using System.Xml.Serialization;

namespace SystemEx
{
    [Serializable()]
    public class Vector3
    {
        internal Epicycle.Math.Geometry.Vector3 _imp;

        /// <summary>
        /// One shared instance; code that changes its _imp would change Zero for every user.
        /// </summary>
        public static readonly Vector3 Zero = new Vector3();

        public Vector3()
        {
            _imp = new Epicycle.Math.Geometry.Vector3(0.0, 0.0, 0.0);
        }

        public Vector3(Vector3 v)
        {
            _imp = v._imp;
        }

        public Vector3(double x, double y, double z)
        {
            _imp = new Epicycle.Math.Geometry.Vector3(x, y, z);
        }

        public static Vector3 operator +(Vector3 v1, Vector3 v2)
        {
            return (v1._imp + v2._imp).ToPublic();
        }

        public static Vector3 operator -(Vector3 v1, Vector3 v2)
        {
            return (v1._imp - v2._imp).ToPublic();
        }

        public static bool operator ==(Vector3 v1, Vector3 v2)
        {
            // Two null references are equal; exactly one null is unequal.
            if (ReferenceEquals(v1, v2)) return true;
            if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null)) return false;
            // The comparison is exact, so (0.1+0.2, 0, 0) and (0.3, 0, 0) are not equal.
            return v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z;
        }

        public static bool operator !=(Vector3 v1, Vector3 v2)
        {
            return !(v1 == v2);
        }

        public override bool Equals(object obj)
        {
            return this == obj as Vector3;
        }

        public override int GetHashCode()
        {
            // XOR ignores coordinate order, so (1,2,3) and (2,1,3) give the same hash; this is
            // allowed but collides.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        [XmlIgnore]
        public double X { get { return _imp.X; } }

        [XmlIgnore]
        public double Y { get { return _imp.Y; } }

        [XmlIgnore]
        public double Z { get { return _imp.Z; } }

        [XmlIgnore]
        public double Norm { get { return _imp.Norm; } }

        [XmlIgnore]
        public double Length { get { return Norm; } }

        public double[] ToArray()
        {
            return this.ToArr3();
        }

        public Vector3 Cross(Vector3 v)
        {
            return _imp.Cross(v._imp).ToPublic();
        }

        /// <summary>
        /// Angle between the two vectors in radians.
        /// </summary>
        public static double Angle(Vector3 v1, Vector3 v2)
        {
            // The cosine is clamped to [-1, 1] because rounding can push it slightly past 1 for
            // parallel vectors, which would make Acos return NaN; a zero vector still gives 0/0,
            // NaN passes through Max and Min, and the result is NaN.
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, (v1._imp * v2._imp) / (v1.Norm * v2.Norm))));
        }

        public override string ToString()
        {
            // Uses the current culture, so in a comma-decimal culture (1.5,2,3) prints as
            // "(1,5,2,3)".
            return string.Format("({0},{1},{2})", X, Y, Z);
        }
    }
}
