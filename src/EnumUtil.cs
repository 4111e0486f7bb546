/*
 * Turns strings or indexes into enum values and falls back to the first value that Enum.GetValues
 * returns, which is ordered by underlying value.
 */
using System;

public static class EnumUtil
{

    public static bool TryParse<TEnum>(string stringValue, out TEnum parsedValue)
    {
        // Enum.IsDefined matches names exactly and case-sensitively, and a null string throws.
        if (!Enum.IsDefined(typeof(TEnum), stringValue))
        {
            parsedValue = EnumUtil.GetAnyValue<TEnum>();
            return false;
        }
        parsedValue = (TEnum)Enum.Parse(typeof(TEnum), stringValue);
        return true;
    }

    public static TEnum GetAnyValue<TEnum>()
    {
        Array values = Enum.GetValues(typeof(TEnum));
        return (TEnum)values.GetValue(0);
    }

    public static TEnum GetEnumFor<TEnum>(int intVal)
    {
        Array values = Enum.GetValues(typeof(TEnum));
        // intVal is a position in GetValues order, not a numeric enum value; a negative intVal
        // passes this test, and GetValue then throws.
        if (values.Length > intVal)
        {
            return (TEnum)values.GetValue(intVal);
        }
        return (TEnum)values.GetValue(0);
    }
}
