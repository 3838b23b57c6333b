// Stand-in for SolidWorks (a CAD system that can't run here): math utility, points, vectors and transforms.
// A transform keeps SolidWorks' 16 numbers: rotation rows 0-8, translation 9-11, scale 12 (13-15 unused);
// a point p maps to scale * p * R + T (row vectors), computed as a 4x4 matrix.
using System;

namespace SolidWorks.Interop.sldworks
{
    public class MathUtility
    {
        public object CreateTransform(object ArrayDataIn) => new MathTransform((double[])ArrayDataIn);
        public object CreatePoint(object ArrayDataIn) => new MathPoint((double[])ArrayDataIn);
        public MathVector CreateVector(object ArrayDataIn) => new MathVector((double[])ArrayDataIn);
    }

    public class MathPoint
    {
        public MathPoint(double[] data) { ArrayData = (double[])data.Clone(); }
        public double[] ArrayData { get; set; }
        public MathPoint MultiplyTransform(MathTransform Transform) => new MathPoint(Transform.Apply(ArrayData, 1));
    }

    public class MathVector
    {
        public MathVector(double[] data) { ArrayData = (double[])data.Clone(); }
        public double[] ArrayData { get; set; }
        public MathVector MultiplyTransform(MathTransform Transform) => new MathVector(Transform.Apply(ArrayData, 0));
    }

    public class MathTransform
    {
        readonly double[,] _m = new double[4, 4];

        public MathTransform(double[] d)
        {
            double s = d.Length > 12 && d[12] != 0 ? d[12] : 1;
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    _m[r, c] = d[r * 3 + c] * s;
            for (int c = 0; c < 3; c++)
                _m[3, c] = d[9 + c];
            _m[3, 3] = 1;
        }

        MathTransform(double[,] m) { _m = m; }

        /// <summary>
        /// SolidWorks keeps the unscaled rotation and stores the scale at index 12. This stub
        /// instead returns the rotation with the scale multiplied in and index 12 as 1. For
        /// example, a transform built from an identity rotation with scale 2 reads back as diagonal
        /// 2, 2, 2 with scale 1.
        /// </summary>
        public double[] ArrayData
        {
            get
            {
                var d = new double[16];
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 3; c++)
                        d[r * 3 + c] = _m[r, c];
                for (int c = 0; c < 3; c++)
                    d[9 + c] = _m[3, c];
                d[12] = 1;
                return d;
            }
        }

        /// <summary>Row vector (x, y, z, w) times the matrix: w = 1 for points, 0 for vectors.</summary>
        internal double[] Apply(double[] p, double w)
        {
            var v = new[] { p[0], p[1], p[2], w };
            var o = new double[3];
            for (int c = 0; c < 3; c++)
                for (int k = 0; k < 4; k++)
                    o[c] += v[k] * _m[k, c];
            return o;
        }


        /// <summary>Gauss-Jordan inverse of the 4x4 matrix.</summary>
        public MathTransform Inverse()
        {
            var a = (double[,])_m.Clone();
            var inv = new double[4, 4];
            for (int i = 0; i < 4; i++)
                inv[i, i] = 1;
            for (int col = 0; col < 4; col++)
            {
                int piv = col;
                for (int r = col + 1; r < 4; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[piv, col]))
                        piv = r;
                if (Math.Abs(a[piv, col]) < 1e-15)
                    return null;
                for (int c = 0; c < 4; c++)
                {
                    (a[col, c], a[piv, c]) = (a[piv, c], a[col, c]);
                    (inv[col, c], inv[piv, c]) = (inv[piv, c], inv[col, c]);
                }
                double f = a[col, col];
                for (int c = 0; c < 4; c++)
                {
                    a[col, c] /= f;
                    inv[col, c] /= f;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col)
                        continue;
                    double g = a[r, col];
                    for (int c = 0; c < 4; c++)
                    {
                        a[r, c] -= g * a[col, c];
                        inv[r, c] -= g * inv[col, c];
                    }
                }
            }
            return new MathTransform(inv);
        }
    }
}

namespace SolidWorks.Interop.sldworks
{
    /// <summary>Vector and box arithmetic of the stand-in (boxes are [xmin, ymin, zmin, xmax, ymax, zmax]).</summary>
    static class Geometry
    {
        internal static double[] Add(double[] a, double[] b) => new[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] };
        internal static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
        internal static double[] Scale(double[] a, double s) => new[] { a[0] * s, a[1] * s, a[2] * s };
        internal static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        internal static double[] Cross(double[] a, double[] b) => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        internal static double Norm(double[] a) => Math.Sqrt(Dot(a, a));
        internal static double[] Unit(double[] a) => Scale(a, 1 / Norm(a));
        internal static double[] Bounds(System.Collections.Generic.IEnumerable<double[]> points)
        {
            var b = new[] { double.MaxValue, double.MaxValue, double.MaxValue, double.MinValue, double.MinValue, double.MinValue };
            foreach (var p in points)
                for (int k = 0; k < 3; k++)
                {
                    b[k] = Math.Min(b[k], p[k]);
                    b[k + 3] = Math.Max(b[k + 3], p[k]);
                }
            return b;
        }
        internal static double[] Union(System.Collections.Generic.IEnumerable<double[]> boxes) =>
            Bounds(System.Linq.Enumerable.SelectMany(boxes, b => new[] { new[] { b[0], b[1], b[2] }, new[] { b[3], b[4], b[5] } }));
        /// <summary>The box of a box's eight corners moved by a 16-number transform.</summary>
        internal static double[] Move(double[] box, double[] transform)
        {
            var t = new MathTransform(transform);
            var corners = new System.Collections.Generic.List<double[]>();
            for (int i = 0; i < 8; i++)
                corners.Add(t.Apply(new[] { box[(i & 1) * 3], box[1 + (i >> 1 & 1) * 3], box[2 + (i >> 2) * 3] }, 1));
            return Bounds(corners);
        }
        internal static string Text(double[] a) => string.Join(" ", System.Linq.Enumerable.Select(a, d => d.ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
        internal static double[] Parse(string s) => s == null ? null : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(
            s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)));
    }
}
