// Stand-in for NGUI's helpers: NGUITools.SetActive (the object and all of its children) and
// NGUIText.StripSymbols (the text without NGUI's markup).
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUITools
{
	public static void SetActive (GameObject go, bool state) { go.SetActiveRecursively(state); }
}

public static class NGUIText
{
	// Colours [RRGGBB], [RRGGBBAA], [-], styles [b] [i] [u] [s] [sub] [sup] [c] and links [url=...].
	static Regex symbols = new Regex(@"\[(-|[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|/?[bisuc]|/?su[bp]|url=[^\]]*|/url)\]");

	public static string StripSymbols (string text) { return symbols.Replace(text, ""); }
}
