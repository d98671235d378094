// Stand-in for NGUI, a Unity UI add-on: the label and the one helper that the scripts call.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public static class NGUITools
{
	// Every child is detached and destroyed at once.
	public static void DestroyChildren(Transform t)
	{
		while(t.childCount > 0)
		{
			Object.Destroy(t.GetChild(0).gameObject);
		}
	}
}
