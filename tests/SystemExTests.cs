using System;
using System.Linq;
using SystemEx;
using Xunit;

namespace Tests
{
    public class SystemExTests
    {
        [Fact]
        public void CommandLineOptions()
        {
            // "-in" appears twice, and "-out" is the last element with no value after it.
            var args = new[] { "-in", "a.sldprt", "-v", "-in", "b.sldprt", "-out" };

            // Only the first "-in" value comes back.
            Assert.Equal("a.sldprt", args.readOption("-in", true));
            Assert.Null(args.readOption("-log"));
            Assert.True(args.readFlag("-v"));
            Assert.False(args.readFlag("-q"));
            Assert.Equal(new[] { "a.sldprt", "b.sldprt" }, args.readAllOptions("-in").ToArray());

            // With the second argument true, a missing option throws, naming the option, instead
            // of returning null.
            Assert.Contains("-log", Assert.Throws<Exception>(() => args.readOption("-log", true)).Message);
            // "-out" has nothing after it, so reading its value goes out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => args.readOption("-out"));
            Assert.Throws<ArgumentOutOfRangeException>(() => args.readAllOptions("-out"));
        }

        [Fact]
        public void NumberParsing()
        {
            Assert.Equal(1.5, " 1.5 ".toDouble());
            Assert.Equal(42, "42".toInt());
            Assert.Equal(-2e3, "-2e3".toSafeDouble());

            var matrix = new double[16];
            // Joining 0 to 15 with commas gives exactly 16 parts, so the last element is 15.
            matrix.fromSWString(string.Join(",", Enumerable.Range(0, 16)));
            Assert.Equal(15.0, matrix[15]);

            Assert.IsType<FormatException>(Assert.Throws<SystemException>(() => "1,5x".toDouble()).InnerException);
            // A decimal string is rejected by toInt.
            Assert.Throws<SystemException>(() => "4.2".toInt());
            Assert.Throws<FormatException>(() => "abc".toSafeDouble());
            var parts = Assert.Throws<SystemException>(() => matrix.fromSWString("1,2,3"));
            Assert.Equal("Input string should have 16 parts!", parts.InnerException.Message);
            Assert.Equal("Array is expected to be of size 16!", Assert.Throws<SystemException>(() => new double[3].fromSWString("1")).InnerException.Message);
        }

        [Fact]
        public void Vectors()
        {
            // The rotated unit vector and UnitY cancel within 9 decimals, leaving (2, 3).
            var v = new Vector2(1, 0).Rotate(90) + new Vector2(2, 3) - Vector2.UnitY;
            Assert.Equal(2, v.X, 9);
            Assert.Equal(3, v.Y, 9);
            // Setting Data parses space-separated text, ignoring outer spaces.
            Assert.Equal(new[] { 2.0, 3.0 }, new Vector2 { Data = " 2 3 " }.ToArr2());

            var a = "1 0 0".fromStringToVec3();
            var b = new[] { 0.0, 2.0, 0.0 }.ToVector3();
            // Crossing (1,0,0) with (0,2,0) gives (0,0,2).
            Assert.Equal(new[] { 0.0, 0.0, 2.0 }, a.Cross(b).ToArr3());
            Assert.Equal(Math.PI / 2, Vector3.Angle(a, b), 9);
            // The sum is (1,2,0), whose length is √5.
            Assert.Equal(Math.Sqrt(5), (a + b).Norm, 9);
            Assert.True(a - a == Vector3.Zero);
            // A null array becomes the zero vector instead of throwing.
            Assert.True(((double[])null).ToVector3() == Vector3.Zero);

            Assert.Throws<FormatException>(() => "1 2".fromStringToVec3());
            Assert.Throws<FormatException>(() => new Vector2 { Data = "1 x" });
            Assert.Throws<ArgumentOutOfRangeException>(() => new[] { 1.0 }.ToVector3());
        }
    }
}
