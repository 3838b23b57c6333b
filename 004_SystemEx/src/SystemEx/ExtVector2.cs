/*
 * Converts a Vector2 into a new two-element array ordered X, Y.
 */
namespace SystemEx
{
    public static class ExtVector2
    {        
        public static double[] ToArr2(this Vector2 vec)
        {
            return new[] {vec.X, vec.Y};
        }        
    }
}
