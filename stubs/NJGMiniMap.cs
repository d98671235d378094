// Stand-in for the NJG minimap, a Unity add-on: the zoom and the map item's type, with no map drawn.
using UnityEngine;

public class UIMiniMap : MonoBehaviour
{
	public float zoom;
}

public class NJGMapItem : MonoBehaviour
{
	public int type;
}
