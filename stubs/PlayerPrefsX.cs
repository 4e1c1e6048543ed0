// Stand-in for the array-prefs helper (PlayerPrefsX): ints and bools over the engine's PlayerPrefs.
using UnityEngine;

public static class PlayerPrefsX
{
	public static int GetInt (string key, int defaultValue) => PlayerPrefs.GetInt (key, defaultValue);

	public static void SetInt (string key, int value) => PlayerPrefs.SetInt (key, value);

	public static bool GetBool (string key, bool defaultValue) => PlayerPrefs.GetInt (key, defaultValue ? 1 : 0) == 1;

	public static void SetBool (string key, bool value) => PlayerPrefs.SetInt (key, value ? 1 : 0);
}
