using System;
using System.Collections.Generic;
using UnityEngine;

public class TextureManager : MonoBehaviour {
	
	public static event ReloadTextureHandler OnReloadTexture = null;

	public delegate void ReloadTextureHandler();
	
	private HashSet<String> materialTextureReloaded = null;
	public HashSet<String> MaterialTextureReloaded
	{
		get
		{
			return materialTextureReloaded;	
		}
		
		set
		{
			materialTextureReloaded = value;	
		}
	}
	
	public enum RESOLUTION
	{
		_320X480 = 1,
		_640X960 = 2,
		_768X1024 = 3
	}
	
	private static TextureManager _instance = null;
	
	public static TextureManager Instance
	{
		get
		{	
			if( _instance == null )
			{
				GameObject tmGO = (GameObject)Instantiate(Resources.Load("Support/_TextureManager"));
				_instance = tmGO.GetComponent<TextureManager>();
			}
			
			return _instance;
		}
	}
	
	private Dictionary<string, MaterialData> mData = new Dictionary<string, MaterialData>();
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		MaterialDataStore mds = (MaterialDataStore)Instantiate(Resources.Load("Support/MaterialDataStore"));
		
	    foreach( MaterialData md in mds.list )
		{
			mData.Add(md.material, md);
		}
		
		Resources.UnloadUnusedAssets();
		
		InitResolution();
	}
	
#if UNITY_ANDROID
	//not for iphone atm
	void OnApplicationQuit()
	{
		TextureManager._instance = null;
	    Destroy(gameObject);
	}
#endif
	
	private void InitResolution()
	{
		int width = Screen.width;
		int height = Screen.height;
		
		if(height <= 480)
		{
			SetResolution(RESOLUTION._320X480);
		}
		else
		{
			SetResolution(RESOLUTION._640X960);
		}
	}
	
	public static void SetResolution(RESOLUTION res)
	{
		GetResolution(res, out TextureResolution,out screenWidth, out screenHeight);
		CurrentResolution = res;
	}
	
	private static RESOLUTION CurrentResolution = RESOLUTION._320X480;
	private static string TextureResolution;
	private static int screenWidth;
	private static int screenHeight;
	
	public static void GetResolution(RESOLUTION resolution, out string resolutionString, out int width, out int height)
	{
		GetResolution(resolution, out width, out height);
		
		resolutionString = GetResolution (resolution);
	}
	
	public static void GetResolution(RESOLUTION resolution, out int width, out int height)
	{
		switch(resolution)
		{
		case RESOLUTION._320X480:
			width = 320;
			height = 480;
			break;
		case RESOLUTION._640X960:
			width = 640;
			height = 960;
			break;
			
		case RESOLUTION._768X1024:
			width = 640;
			height = 960;
			break;
			
		default:
			width = 320;
			height = 480;
			break;
		}
	}

	public static string GetResolution(RESOLUTION resolution)
	{
		int width = 0;
		int height = 0;
		GetResolution(resolution, out width, out height);
			
		string ret = width + "x" + height;
		return ret;
	}
	
	public static RESOLUTION selectedResolution;

	public static void ReloadTextureEvent(RESOLUTION res)
	{
		SetResolution(res);
		
		ReloadTextureEvent();
	}
	
	public static void ReloadTextureEvent()
	{	
		if(OnReloadTexture != null)
		{
			TextureManager tm = Instance;
			
			if(tm.materialTextureReloaded == null)
			{
				tm.materialTextureReloaded = new HashSet<string>();
			}
			else
			{
				tm.materialTextureReloaded.Clear();	
			}
			
			OnReloadTexture();
			
			tm.materialTextureReloaded.Clear();	
		}
	}
	
	public bool IsResolution(RESOLUTION res)
	{
		if(res == CurrentResolution)
			return true;
		
		return false;
	}
	
	public void LoadTextureForGameObject(GameObject go)
	{
		Renderer rend = go.GetComponent<Renderer>();
		
		if(rend != null && rend.sharedMaterial.mainTexture == null)
		{	
			rend.sharedMaterial.mainTexture = LoadTexture(rend.sharedMaterial.name, false);
		}
	}
	
	public void LoadTextureForMaterial(Material material)
	{	
		material.mainTexture = LoadTexture(material.name, false);
	}
	
	public void ReloadTextureForGameObject(GameObject go)
	{
		Renderer rend = go.GetComponent<Renderer>();
		
		if(rend != null)
		{
			string materialName = rend.sharedMaterial.name;
			
			if(!materialTextureReloaded.Contains(materialName))
			{
				rend.sharedMaterial.mainTexture = LoadTexture(materialName, false);
				materialTextureReloaded.Add(materialName);
			}
			else
			{
				Debug.Log("Texture already reloaded");
			}
		}
	}
	
	public Texture2D LoadTexture(string material, bool fontTexture = false)
	{
		return LoadTexture(material, TextureResolution, fontTexture);
	}
	
	public Texture2D LoadTexture(string material, RESOLUTION resolution, bool fontTexture = false)
	{
		string res = GetResolution(resolution);
		return LoadTexture(material, res, fontTexture);
	}
	
	private string GetResolutionWithPossibleDowngrade(string material, string resolution)
	{
		if(resolution.Equals(GetResolution(RESOLUTION._320X480)) || !material.Contains("CardAtlas"))
		{
			return resolution;
		}
		else
		{
			return GetResolution(RESOLUTION._320X480);
		}
	}

	private bool isBadDevice()
	{
		return false;
	}
	
	public Texture2D LoadTexture(string material, string resolution, bool fontTexture = false)
	{		
		material = material.Replace(" (Instance)", string.Empty);
		
		Texture2D tex = null;
		
		MaterialData md;
		
		if(mData.TryGetValue(material, out md))
		{
			string texturePath = GetCorrectPath(md, fontTexture);
			
			string resourcePath = "Textures/" + resolution + "/" + texturePath;
			
			tex = Resources.Load(resourcePath, typeof(Texture2D)) as Texture2D;
		}

		return tex;
	}
	
	public TextAsset LoadFont(string material)
	{
		return LoadFont(material, TextureResolution); 
	}
	
	public TextAsset LoadFont(string material, RESOLUTION resolution)
	{
		string res = GetResolution(resolution);
		return LoadFont(material, res);
	}
	
	public TextAsset LoadFont(string material, string resolution)
	{		
		material = material.Replace(" (Instance)", string.Empty);
		
		TextAsset file = null;
		
		MaterialData md;
		
		if(mData.TryGetValue(material, out md))
		{
			string texturePath = GetCorrectPath(md, true);
			
			string resourcePath = "Textures/" + resolution + "/" + texturePath;
			
			file = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
		}
		
		return file;
	}
	
	private string GetCorrectPath(MaterialData md, bool fontTexture)
	{
		string newTexturePath = md.fixedTexturePath;

		if(fontTexture && Translations.CurrentLanguage == Languages.zh_CN)
		{
			newTexturePath = newTexturePath.Replace("Font", "FontChinese");
		}

		return newTexturePath;
	}
}
