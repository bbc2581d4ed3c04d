/*
 * Fits an orthographic camera to the device screen. Awake records the starting position and sets a
 * 60 fps target. Start, also reached through Readjust, enlarges the orthographic size for screens
 * taller than 3:2. When MainSupport.CameraPixelPerfect is set, it may enlarge it further for
 * pixel-perfect scale. It then moves the camera down by the added size, which keeps the top edge
 * of the view in place. ResetCamera restores the recorded position and the default size.
 */
using UnityEngine;

public class iPadCameraAdjust : MonoBehaviour {
	
	private const double DEFAULT_HEIGHT = 960;
	private const double DEFAULT_WIDTH = 640;
	public const double DEFAULT_AR = 1.5;
	private const double DEFAULT_ORTO_SIZE = 20;
	
	private Vector3 origPos;
	private double sizeDiff;
	private bool ipad3, iphone5;
	
	void Awake()
	{
		origPos = transform.position;
		Application.targetFrameRate = 60;
	}
	
	public void ResetCamera()
	{
		transform.position = origPos;
		GetComponent<Camera>().orthographicSize = (float)DEFAULT_ORTO_SIZE;
	}
	
	public void Readjust()
	{
		this.Start();
	}
	
	public void Start()
	{
		Camera cam = GetComponent<Camera>();
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (cam.pixelHeight == 2048 && cam.pixelWidth == 1536)
			{
				ipad3 = true;
			} else if (Screen.width == 640 && Screen.height == 1136)
			{
				iphone5 = true;
			}
		}
		double actualAR = (double)cam.pixelHeight / cam.pixelWidth;
		double orthoSize = DEFAULT_ORTO_SIZE;
		sizeDiff = 0;
		if (actualAR > DEFAULT_AR)
		{
			//scaled size such that the screen fits into ratio 1.5
			orthoSize = (4.0/3.0)*(10) * actualAR;
			sizeDiff = orthoSize - DEFAULT_ORTO_SIZE;
		}
		
		//scale such that the screen is scaled pixel perfect (1 y-pixels = 1 worldunit = 48 py )
		double orthoSizePixelPerfect =  (10.0/480) * cam.pixelHeight;  
		//if pixel perfect makes the camera larger, scale to that.
		if (orthoSizePixelPerfect > orthoSize && MainSupport.CameraPixelPerfect)
		{
			orthoSize = orthoSizePixelPerfect;
			sizeDiff = orthoSize - DEFAULT_ORTO_SIZE;
		}
			
		// The camera is changed only when it grew, so on screens of 3:2 or wider it keeps its
		// scene settings.
		if( sizeDiff > 0)
		{
			cam.orthographicSize = (float)orthoSize;
			cam.transform.position = cam.transform.position + new Vector3(0,(float)-sizeDiff,0);
		}
	}
	
	/// <summary>
	/// Returns how far Start moved the camera down, in world units.
	/// </summary>
	public double PositionAdjustment()
	{
		return sizeDiff;
	}
	
	public static bool IsLargerThanPixelPerfect()
	{
		Camera cam = (Camera)FindObjectOfType( typeof(Camera) );
		// Compares the first camera found against the 640x960 reference resolution.
		return cam.pixelHeight > DEFAULT_HEIGHT && cam.pixelWidth > DEFAULT_WIDTH;
	}
	
	public bool IsIpad3
	{
		get {return this.ipad3;}
	}
	
	public bool IsIphone5
	{
		get {return this.iphone5;}
	}
}
