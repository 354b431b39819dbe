// Stand-in for the UnityScript runtime's UnityScript.Lang.UnityBuiltins (not available here): the global parseInt and parseFloat functions.
using System.Globalization;

namespace UnityScript.Lang
{
    public class UnityBuiltins
    {
        // An integer string as is; a decimal string ("2.7", "1e3") truncated toward zero. Null or a non-number throws, as int.Parse does.
        public static int parseInt(string value)
        {
            int result;
            if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
            return checked((int)double.Parse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture));
        }

        public static int parseInt(float value) { return (int)value; }

        public static float parseFloat(string value)
        {
            return float.Parse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        }
    }
}
