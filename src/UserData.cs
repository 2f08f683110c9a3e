/*
 * Static wrappers over PlayerPrefs that log exceptions instead of throwing them. On failure the
 * getters return the given default and the setters do nothing. Bools are stored as the ints 1 and
 * 0. The setters never call PlayerPrefs.Save.
 */
using System;
using UnityEngine;

public class UserData {

    public static bool getBool(string a_id, bool a_default)
    {
        bool _value = a_default;
        try {
            // Only a stored 1 reads as true; any other int, such as 2, reads as false.
            _value = PlayerPrefs.GetInt(a_id, a_default ? 1 : 0) == 1;
        } catch (Exception exception) {
            Debug.Log("Error: " + exception);
        }
        return _value;
    }

    public static void setBool(string a_id, bool a_value)
    {
        try {
            PlayerPrefs.SetInt(a_id, a_value ? 1 : 0);
        } catch (Exception exception) {
            Debug.Log("Error: " + exception);
        }
    }

    public static int getInt(string a_id, int a_default)
    {
        int _value = a_default;
        try {
            _value = PlayerPrefs.GetInt(a_id, a_default);
        } catch (Exception exception) {
            Debug.Log("Error: " + exception);
        }
        return _value;
    }

    public static void setInt(string a_id, int a_value)
    {
        try {
            PlayerPrefs.SetInt(a_id, a_value);
        } catch (Exception exception) {
            Debug.Log("Error: " + exception);
        }
    }
}
