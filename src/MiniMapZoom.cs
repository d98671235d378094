/*
 * Sets the assigned minimap's zoom to 5 when the scene starts.
 */
using UnityEngine;

public class MiniMapZoom : MonoBehaviour {

	public UIMiniMap miniMap;

	void Start()
	{
		miniMap.zoom = 5f;
	}
}
