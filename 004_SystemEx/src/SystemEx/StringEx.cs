using System;
using System.Collections.Generic;
using System.Globalization;

namespace SystemEx
{
    public static class StringEx
    {
        /// <summary>
        /// Get's all options as string or throws exception.
        /// </summary>
        public static IEnumerable<string> readAllOptions(this string[] args, string flag)
        {
            //Get index of each flag
            var indexes = args.FindAllIndexOf(a => a == flag);

            // The result is built eagerly, so a flag with no value throws here rather than during
            // enumeration.
            var res = new List<string>();

            // Each occurrence of the flag contributes the argument after it, in order. For
            // example, {"-f","a","-f","b"} gives "a","b".
            foreach (var index in indexes)
            {
                if (index + 1 >= args.Length)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Cannot get {0} at index {1}! Out of range probably value was not given at command line!",
                        flag, index + 1));
                }
                res.Add(args[index + 1]);
            }
            return res;
        }

        public static string readOption(this string[] args, string flag, bool mandatory = false)
        {
            // Only the first occurrence counts, and later repeats are ignored. The match is exact
            // and case-sensitive.
            var index = Array.IndexOf(args, flag);

            if (index >= 0)
            {
                if (index + 1 >= args.Length)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Cannot read option {0} at {1}. Index out of range!", flag, index + 1));
                }

                return args[index + 1];
            }
            else
            {
                // A missing optional flag yields null, so callers must handle null.
                if (mandatory)
                {
                    throw new Exception(string.Format("Missing option {0} value in args!", flag));
                }

                return null;
            }
        }

        /// <summary>
        /// Safely reads flag from input array of strings.
        /// </summary>
        public static bool readFlag(this string[] args, string flag)
        {
            // Checks presence only and does not look at any value following the flag.
            return Array.Exists(args, i => i == flag);
        }

        /// <summary>
        /// Converts string to double using invariant culture settings.
        /// If given string cannot be converted SystemException with inner exception is thrown.
        /// </summary>
        public static double toDouble(this string str)
        {
            try
            {
                // Trims before parsing. A null string throws inside the try and is wrapped like
                // any other failure.
                return double.Parse(str.Trim(), CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new SystemException("Cannot convert " + str + " to double!", ex);
            }
        }

        /// <summary>
        /// Converts string to integer.
        /// If given string cannot be converted SystemException with inner exception is thrown.
        /// </summary>
        public static int toInt(this string str)
        {
            try
            {
                return int.Parse(str.Trim());
            }
            catch (Exception ex)
            {
                throw new SystemException("Cannot convert " + str + " to integer!", ex);
            }
        }
    }
}
