/*
 * Wraps a SolidWorks dimension as a parameter of type Double, always working in the active
 * configuration. The Value getter reads the user-unit value through GetValue3. The Value setter
 * converts any object to double and writes it with SetValue3. SetValueFromString parses text with
 * the invariant culture and then goes through the Value setter.
 */
using System;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Globalization;

namespace SW_API
{
    public class Dimension : ParameterBase
    {
        SolidWorks.Interop.sldworks.Dimension _dimension;
        internal Dimension(SolidWorks.Interop.sldworks.Dimension dimension)
        {
            _dimension = dimension;
        }

        /// <summary>
        /// Returns true only when SetValue3 reports 0. The configuration-name argument is left
        /// empty because the scope is this configuration.
        /// </summary>
        public bool setUserValueThisConfiguration(double valueInUserUnits)
        {
            int result = _dimension.SetValue3(valueInUserUnits, (int)(swSetValueInConfiguration_e.swSetValue_InThisConfiguration), "");
            return (result == 0);
        }
        public double getValueThisConfiguration()
        {
            // GetValue3 returns an array, and only its first element is read.
            double[] values = _dimension.GetValue3((int)(swInConfigurationOpts_e.swThisConfiguration), "") as double[];
            return values[0];
        }
        public double GetSystemValueThisConfiguration()
        {
            // Same as getValueThisConfiguration, but in SolidWorks system units instead of user
            // units.
            double[] values = _dimension.GetSystemValue3((int)(swInConfigurationOpts_e.swThisConfiguration), "") as double[];
            return values[0];
        }

        public override string Name
        {
            get
            {
                return _dimension.Name;
            }
            set
            {
                _dimension.Name = value;
            }
        }

        public string FullName{
            get
            {
                return _dimension.FullName;
            }
        }

        public override ValueType Type
        {
            get
            {
                return ValueType.Double;
            }
        }

        public override object Value
        {
            get
            {
                return getValueThisConfiguration();
            }
            set
            {
                setUserValueThisConfiguration(Convert.ToDouble(value));
            }
        }

        public override void SetValueFromString(string value)
        {
            // With the invariant culture "1.5" parses the same under any locale, and
            // NumberStyles.Float also accepts forms such as "2e-3". Bad text throws before Value
            // is touched.
            Value = double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
