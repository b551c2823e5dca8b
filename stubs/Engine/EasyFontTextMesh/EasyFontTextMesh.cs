// Stand-in for EasyFont's EasyFontTextMesh: a text mesh with top and bottom colours and an outline. Nothing is
// drawn; it keeps the text and colours.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public enum TEXT_ANCHOR { UpperLeft, UpperRight, UpperCenter, MiddleLeft, MiddleRight, MiddleCenter, LowerLeft, LowerRight, LowerCenter }
	public enum TEXT_ALIGNMENT { left, right, center }

	public string Text { get; set; } = "";
	public Color FontColorTop { get; set; } = Color.white;
	public Color FontColorBottom { get; set; } = Color.white;
	public Color OutlineColor { get; set; } = Color.black;
	public bool EnableOutline { get; set; }
	public float Size { get; set; } = 16f;
	public float Spacing { get; set; }
	public TEXT_ANCHOR Textanchor { get; set; } = TEXT_ANCHOR.MiddleCenter;
	public TEXT_ALIGNMENT Textalignment { get; set; } = TEXT_ALIGNMENT.center;
	public void RefreshMeshEditor() { }
	public void RefreshMesh() { }
}
