// Stand-in for the DisplayMetricsAndroid helper (Android display metrics), written from this game's calls: reads Screen.dpi.
using UnityEngine;

public class DisplayMetricsAndroid
{
	public static float DensityDPI { get { return Screen.dpi; } }
}
