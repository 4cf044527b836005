/*
 * Replaces the system cursor with the assigned texture once at startup, using the configured
 * hotspot and cursor mode.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour {

	public Texture2D cursorTexture;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;
	
	// Use this for initialization
	void Start () {
		Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
	}
}
