// Stand-in for Mad Level Manager, a Unity add-on for level lists and menus: the level order, the
// profile reset and the sprite's input hooks that the scripts use.
using System;
using UnityEngine;

namespace MadLevelManager
{
	public static class MadLevel
	{
		// The level names in play order, as the host configures them; the current level is the loaded one.
		public static string[] order = new string[0];

		static int Current()
		{
			return Array.IndexOf(order, Application.loadedLevelName);
		}

		public static bool HasNext()
		{
			return Current() < order.Length - 1;
		}

		public static void LoadNext()
		{
			Application.LoadLevel(order[Current() + 1]);
		}

		public static void LoadLevelByName(string levelName)
		{
			Application.LoadLevel(levelName);
		}

		public static void ReloadCurrent()
		{
			Application.LoadLevel(Application.loadedLevelName);
		}
	}

	public static class MadLevelProfile
	{
		// Clears the saved progress.
		public static void Reset()
		{
			PlayerPrefs.DeleteAll();
		}
	}

	public class MadSprite : MonoBehaviour
	{
		public delegate void InputDelegate(MadSprite sprite);

		public InputDelegate onMouseEnter, onMouseExit, onMouseDown, onTap;

		public void AnimScaleTo(Vector3 scale, float time, MadiTween.EaseType easing)
		{
			transform.localScale = scale;
		}
	}

	public class MadiTween
	{
		public enum EaseType { easeOutElastic }
	}
}
