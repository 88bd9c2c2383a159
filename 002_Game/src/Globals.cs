/*
 * Holds one static colour, SelectedPaletteColor, that any code can read or set.
 */
using UnityEngine;

public static class Globals
{
	public static Color SelectedPaletteColor;
}
