/*
 * A 2D vector class that keeps its coordinates in a wrapped Epicycle.Math.Geometry.Vector2. The
 * operators and Rotate always return new instances. X and Y are read-only and ignored by XML
 * serialization. Data is the only member that replaces the wrapped value after construction, using
 * an invariant-culture "X Y" text pair.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace SystemEx
{
    [Serializable()]
    public class Vector2
    {
        /// <summary>
        /// The actual coordinates, read by X, Y and the operators, and replaced wholesale by the
        /// Data setter.
        /// </summary>
        internal Epicycle.Math.Geometry.Vector2 _imp;

        public static readonly Vector2 UnitX = new Vector2(1.0, 0.0);
        public static readonly Vector2 UnitY = new Vector2(0.0, 1.0);
        /// <summary>
        /// These are shared instances, so assigning Data on one changes it for every caller.
        /// </summary>
        public static readonly Vector2 Zero = new Vector2();

        public Vector2()
        {
            _imp = new Epicycle.Math.Geometry.Vector2(0.0, 0.0);
        }

        public Vector2(Vector2 v)
        {
            // Copies the coordinates, so later Data changes on v leave this vector alone.
            _imp = new Epicycle.Math.Geometry.Vector2(v.X, v.Y);
        }

        public Vector2(double x, double y)
        {
            _imp = new Epicycle.Math.Geometry.Vector2(x, y);
        }

        public Vector2 Rotate(double degrees)
        {
            // Positive degrees turn counter-clockwise with x right and y up. For example, rotating
            // (1,0) by 90 gives about (6e-17, 1) because of cosine rounding.
            double ang = degrees * Math.PI / 180; //to rad

            double newX = X * Math.Cos(ang) - Y * Math.Sin(ang);
            double newY = X * Math.Sin(ang) + Y * Math.Cos(ang);

            return new Vector2(newX, newY);
        }

        public static Vector2 operator +(Vector2 v1, Vector2 v2)
        {
            var res = v1._imp + v2._imp;
            return new Vector2(res.X, res.Y);
        }

        public static Vector2 operator -(Vector2 v1, Vector2 v2)
        {
            var res = v1._imp - v2._imp;
            return new Vector2(res.X, res.Y);
        }


        [XmlIgnore]
        public double X { get { return _imp.X; } }

        [XmlIgnore]
        public double Y { get { return _imp.Y; } }

        public override string ToString()
        {
            // Uses the current culture, unlike Data, so the decimal separator may be a comma.
            return string.Format("({0},{1})", X, Y);
        }

        /// <summary>
        /// Returns X + space + Y where X and Y are numbers in text.
        /// The format of the doubles uses InvariantCulture cultural settings.
        /// </summary>
        public string Data
        {
            get { return X.ToString(CultureInfo.InvariantCulture) + " " + Y.ToString(CultureInfo.InvariantCulture); }
            set
            {
                // Splits on single spaces, so "1  2" yields three parts and fails the count check.
                var split = value.Trim().Split(' ');
                if (split.Length != 2)
                {
                    throw new FormatException("Vector2 string representation must be 2 space delimited numbers!");
                }
                // _imp is replaced only after both parts parse, so a FormatException leaves the
                // vector unchanged.
                this._imp = new Epicycle.Math.Geometry.Vector2(
                     split[0].toSafeDouble(),
                     split[1].toSafeDouble()
                    );
            }
        }
    }
}
