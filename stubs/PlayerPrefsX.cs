// Stand-in for PlayerPrefsX, a Unity add-on that keeps arrays in PlayerPrefs; a missing key gives an
// empty array.
using System;
using UnityEngine;

public static class PlayerPrefsX
{
	public static int[] GetIntArray(string key)
	{
		string saved = PlayerPrefs.GetString(key);
		return saved == string.Empty ? new int[0] : Array.ConvertAll(saved.Split(','), int.Parse);
	}

	public static void SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join(",", values));
	}

	public static bool[] GetBoolArray(string key)
	{
		return Array.ConvertAll(GetIntArray(key), v => v == 1);
	}

	public static void SetBoolArray(string key, bool[] values)
	{
		SetIntArray(key, Array.ConvertAll(values, v => v ? 1 : 0));
	}
}
