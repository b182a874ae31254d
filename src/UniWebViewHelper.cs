/*
 * Exposes the screen's pixel height and width. The obsolete retina check is flagged as an error,
 * so any call to it fails to compile.
 */
using UnityEngine;
using System.Security.Cryptography;

public class UniWebViewHelper {
	
	[System.Obsolete("RunningOnRetinaIOS() is deprecated in ver1.7.0. Use ScreenHeight() and ScreenWidth() and set inset based on that instead.", true)]
	public static bool RunningOnRetinaIOS() {
		return false;
	}
	
	public static int screenHeight { get { return Screen.height; }}
	public static int screenWidth { get { return Screen.width; }}
}
