using System;

namespace SystemEx
{
    public static class DoubleEx
    {
        /// <summary>
        /// Parses input string and sets array with values. Expects string to contain 16 parts and array length 16.
        /// </summary>
        public static void fromSWString(this double[] arr, string swMatrixString)
        {
            try
            {
                if (arr.Length != 16) throw new SystemException("Array is expected to be of size 16!");

                var src = swMatrixString.Split(',');

                // A trailing comma counts as an extra part, so 16 numbers followed by "," split
                // into 17 parts and are rejected.
                if (src.Length != 16) throw new SystemException("Input string should have 16 parts!");

                // Part i goes to element i. If a later part fails to parse, the earlier elements
                // have already been overwritten.
                arr[0] = src[0].toDouble();
                arr[1] = src[1].toDouble();
                arr[2] = src[2].toDouble();
                arr[3] = src[3].toDouble();
                arr[4] = src[4].toDouble();
                arr[5] = src[5].toDouble();
                arr[6] = src[6].toDouble();
                arr[7] = src[7].toDouble();
                arr[8] = src[8].toDouble();
                arr[9] = src[9].toDouble();
                arr[10] = src[10].toDouble();
                arr[11] = src[11].toDouble();
                arr[12] = src[12].toDouble();
                arr[13] = src[13].toDouble();
                arr[14] = src[14].toDouble();
                arr[15] = src[15].toDouble();
            }
            catch (Exception ex)
            {
                throw new SystemException("fromSWString failed!", ex);
            }
        }        
    }
}
