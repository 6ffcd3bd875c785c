/*
 * Holds static quality and edition flags, loads HDOn and Fullgame from PlayerPrefs in Init, and
 * combines flags with screen width to pick HD fonts, HD textures and the resource folder prefix.
 */
using UnityEngine;
using System;
[System.Serializable]
public class HD {

	public static bool HDOn = true;
	public static bool HDOnTextues = true;
	public static bool Textues3x4Format = true;
	public static bool ForceHDFonts = false;
	public static bool ForceHDTextures = true;
	public static bool ForceHDTextures3x4 = true;
	public static bool HDAPP = true;
	public static bool FreeApp = false;
	public static bool Fullgame = true;

	public static void Init () {
		// A missing key reads as 1, so HD stays on; any other value turns it off.
		int hd = PlayerPrefs.GetInt("HD", 1);
		if (hd==1) {
			HDOn = true;
		} else {
			HDOn = false;
		}
		int full = PlayerPrefs.GetInt("Full", 1);
		if (full==1) {
			Fullgame = true;
		} else {
			Fullgame = false;
		}
	}
	
	public static bool isHD () {
		return HDOn;
	}
	
	
	public static bool isHDFonts () {
		if (Screen.width>900) {
			return true;
		}
		return ForceHDFonts;
	}

	public static bool isHDTextures () {
		// ForceHDTextures alone gives true; otherwise a 1024-wide screen with both flags set gives
		// true, an 800-wide one false.
		return ForceHDTextures || ((HDOn && HDOnTextues) && (Screen.width>900)) ;
	}
	
	public static bool isHDTextures3x4 () {
		return ForceHDTextures3x4 || ((HDOn && HDOnTextues && Textues3x4Format) && (Screen.width>900)) ;
	}

	public static bool isFreeApp () {
		return FreeApp && ! (isHD() || Fullgame);
	}

	public static string getResourcesPrefix () {
		if (isHDTextures()) {
			return "HD/";
		} else {
			return "SD/";
		}
	}
	
	public static bool AllowQuit () {
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			return true;
		}
		return false;
	}
}
