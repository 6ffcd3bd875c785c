/*
 * Draws a title image behind a full-screen invisible button; a tap swaps to the loading image and
 * label, initializes the store and purchase listener, and loads the main scene.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
	public Texture background = new Texture();	
	public Texture loadingTex = new Texture();
	public GUIStyle tranparant;
	public GUIStyle BigOrange;
	private string loadlabel = string.Empty;

	void OnGUI () {
		PlatformDependent.fixFlippedOrientation();
		Texture bgUsed = loadlabel==string.Empty ? background : loadingTex ;
		// The rect is larger than the screen, e.g. 1024x768 gives about 1092x1229, so the image's
		// right and bottom edges are cropped.
		GUI.DrawTexture(new Rect (0, 0, Screen.width*1.066666f, Screen.height*1.6f),bgUsed);
		
		GUI.Label(new Rect(0,Screen.height*3/4,Screen.width,Screen.height/4),loadlabel,BigOrange);
	
		if (GUI.Button(new Rect (0,0,Screen.width,Screen.height), string.Empty, tranparant)) {			
			PlatformDependent.AskForReviewAtLaunch();
			GUI.DrawTexture(new Rect (0, 0, Screen.width*1.066666f, Screen.height*1.6f), loadingTex);
			// A non-empty label also makes later repaints draw loadingTex.
			loadlabel = "Loading...";
			GUI.Label(new Rect(0,Screen.height*3/4,Screen.width,Screen.height/4),loadlabel,BigOrange);

			PlatformDependent.InitStore();
			PlatformDependent.InitListener();
		
			Application.LoadLevel("main");
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		if (HD.isHDTextures()) {
			background = (Texture)Resources.Load("HD/logos/TitleiPad");
			loadingTex = (Texture)Resources.Load("HD/Corbosplash");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
