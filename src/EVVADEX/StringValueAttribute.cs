using System;

namespace EVVADEX
{
    /// <summary>
    /// Text of an enum value, read by FUNC_DATA.GET_STRING.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; private set; }
    }
}
