/*
 * Wraps a native SolidWorks parameter and maps its type code onto ValueType, then routes reads and
 * writes by that type. Value get and set go through getValue and setValue; SetValueFromString
 * covers every known kind, while setValue accepts only numbers. Unknown type codes raise
 * SWAPIException.
 */
using SolidWorks.Interop.sldworks;
using SystemEx;
using System;


namespace SW_API
{
    public class Parameter : ParameterBase
    {
        #region Constructors

        internal IParameter _parameter;

        internal Parameter(IParameter parameter)
        {
            _parameter = parameter;
        }
        #endregion

        #region Properties

        public override string Name
        {
            get
            {
                return _parameter.GetName();
            }

            set
            {
                // The native name is read-only through this wrapper, so assigning throws.
                throw new NotSupportedException();
            }
        }
        public override ValueType Type
        {
            get
            {
                // The direct cast relies on the native type codes matching the enum numbers,
                // Unknown -1 and then Double 0, String 1, Integer 2, DVector 3.
                return (ValueType)_parameter.GetType();
            }
        }
        #endregion


        public object getValue()
        {
            var t = Type;
            switch (t)
            {
                case ValueType.Double:
                case ValueType.Integer:
                    // Integer parameters are stored and returned as double too, so callers get a
                    // boxed double for both kinds.
                    return _parameter.GetDoubleValue();
                case ValueType.String:
                    return _parameter.GetStringValue();
                case ValueType.DVector:

                    _parameter.GetVector(out var x, out var y, out var z);
                    return new Vector3(x, y, z);
                default:
                    throw new SWAPIException(string.Format("Invalid parameter type - {0} ", t));
            }
        }

        public override void SetValueFromString(string value)
        {
            var t = Type;
            switch (t)
            {
                case ValueType.Double:
                case ValueType.Integer:
                    _parameter.SetDoubleValue(Convert.ToDouble(value));
                    break;
                case ValueType.String:
                    _parameter.SetStringValue(value);
                    break;
                case ValueType.DVector:
                    // The vector text is parsed by Ext.fromStringToVec3 and written as three
                    // separate components.
                    var vec = Ext.fromStringToVec3(value);
                    _parameter.SetVector(vec.X, vec.Y, vec.Z);
                    break;
                default:
                    throw new SWAPIException(string.Format("Invalid parameter type - {0} ", t));
            }
        }

        public void setValue(object value)
        {

            var t = Type;
            switch (t)
            {
                case ValueType.Double:
                case ValueType.Integer:
                    _parameter.SetDoubleValue(Convert.ToDouble(value));
                    break;
                case ValueType.String:
                    throw new NotSupportedException();
                case ValueType.DVector:
                    throw new NotSupportedException();
                default:
                    throw new SWAPIException(string.Format("Invalid parameter type - {0} ", t));
            }
        }

        public override object Value 
        { 
            get
            {
                return getValue();
            }
            set
            {
                setValue(value);
            }
        }
    }

    public abstract class ParameterBase : SWObject
    {
        public enum ValueType
        {
            Unknown = -1, Double, String, Integer, DVector
        }
        public abstract string Name { get; set; }
        public abstract ValueType Type { get; }

        public abstract object Value { get; set; }

        public abstract void SetValueFromString(string value);


    }
}
