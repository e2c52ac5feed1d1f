/*
 * Converts booleans to and from text in one of two forms: the words True and False, or the digits
 * 1 and 0. ToBoolean reads back what ToString wrote when both calls get the same mode.
 */
using System;

namespace Fenriria.Lib.TIOMessage.Core
{
    public static class BooleanConverter
    {
        public enum Mode
        { AsString, AsInt }

        public static string ToString(bool value, Mode mode = Mode.AsString)
        {
            string result = "";

            switch (mode)
            {
                case Mode.AsString:
                    result = Convert.ToString(value);
                    break;
                case Mode.AsInt:
                    result = value ? "1" : "0";
                    break;
            }

            return result;
        }

        public static bool ToBoolean(string value, Mode mode = Mode.AsString)
        {
            bool result = false;
            switch (mode)
            {
                case Mode.AsString:
                    // Text other than true or false, in any letter case, throws a FormatException.
                    result = Convert.ToBoolean(value);
                    break;
                case Mode.AsInt:
                    // Only "1" gives true; "0", "true" or any other text gives false.
                    result = (value == "1" ? 1 : 0) == 1;
                    break;
            }

            return result;
        }
    }
}
