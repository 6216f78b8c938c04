/*
 * Names the value kinds a parameter can hold: text, signed and unsigned integers, booleans, floats
 * and doubles.
 */
using System;

namespace Ahsoka.ServiceFramework
{
    public enum ParameterValueTypes
    {
        String,
        UnsignedInteger,
        SignedInteger,
        Boolean,
        Float,
        Double
    }
}
