/*
 * Holds a number setting: its value type, a constant, a built-in formula type and that formula's
 * float parameters.
 */
using System.Collections.Generic;

namespace SydaVan
{
    public class NumberValue
    {
        public NumberValueType NumberValueType;
        public float ConstantNumber;
        public BuiltInFormulaType BuiltInFormulaType;
        public List<float> FormulaParameterList = new List<float>();
    }
}
