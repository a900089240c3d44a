/*
 * Static pass-through to Unity PlayerPrefs that adds bool and long support on top of its int,
 * float and string storage: bools become 0 or 1 ints, and longs are stored as decimal strings.
 * Save flushes PlayerPrefs explicitly.
 */
using System;
using UnityEngine;

public class JSPlayerPrefs : MonoBehaviour
{
}

public class PlayerPreferencesWriter
{
    public static readonly string DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY = "DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY";


    public static void SetString(string key, string val)
    {
            PlayerPrefs.SetString(key, val);
    }

    public static string GetString(string key)
    {
            return PlayerPrefs.GetString(key);
    }

    public static void SetInt(string key, int val)
    {
            PlayerPrefs.SetInt(key, val);
    }

    public static int GetInt(string key)
    {
            return PlayerPrefs.GetInt(key);
    }

    public static void SetBool(string key, bool booleanValue)
    {
            if (booleanValue == false)
                PlayerPrefs.SetInt(key, 0);
            else
                PlayerPrefs.SetInt(key, 1);
    }

    public static bool GetBool(string key)
    {
            // Only a stored 1 reads as true; a missing key or any other int, such as 2, reads as
            // false.
            if (PlayerPrefs.GetInt(key) == 1)
                return true;
            else
                return false;
    }

    public static void SetLong(string key, long val)
    {
            // Stored as text because PlayerPrefs has no long type.
            PlayerPrefs.SetString(key, val.ToString());
    }

    public static long GetLong(string key)
    {
        string value = PlayerPrefs.GetString(key);
        long toReturn;
        // A missing or non-numeric value yields 0.
        if (Int64.TryParse(value, out toReturn))
            return Convert.ToInt64(PlayerPrefs.GetString(key));
        else
            return 0;
    }

    public static void SetFloat(string key, float val)
    {
            PlayerPrefs.SetFloat(key, val);
    }

    public static float GetFloat(string key)
    {
            return PlayerPrefs.GetFloat(key);
    }

    public static bool HasKey(string key)
    {
            return PlayerPrefs.HasKey(key);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
