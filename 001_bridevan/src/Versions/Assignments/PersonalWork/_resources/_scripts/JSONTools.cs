/*
 * Converts booleans to and from the JSON literals true and false.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class JSONTools : MonoBehaviour {
    public static string BoolToJSON(bool b) {
        if (b == false) {
            return "false";
        }
        return "true";
    }

    public static bool JSONToBool(object j) {
        object value = j;
        // Non-string input is first coerced to a string. Only the exact lowercase text true yields
        // true; anything else gives false.
        if (!(j is string)) {
            value = RuntimeServices.Coerce(value, typeof(string));
        }
        string text = (string)value;
        return (text == "true") == true;
    }
}
