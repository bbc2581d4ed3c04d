using UnityEngine;

public class TextureLoader : MonoBehaviour {
	
	//simple sprite will get wrong UV mapping if texture is loaded after the sprite has been created
	public bool SizeHack = false;
	
	void Awake()
	{	
		TextureManager tm = TextureManager.Instance;
		tm.LoadTextureForGameObject(gameObject);
		
		SimpleSprite simpleSprite = gameObject.GetComponent<SimpleSprite>();
		if(simpleSprite != null)
		{	
			// Resets the UVs to the whole texture, since the texture was assigned after the sprite
			// was built.
			Rect uvRect = Rect.MinMaxRect(0, 0, 1, 1);
			simpleSprite.SetUVs(uvRect);
		}

		EnableReloadTextureEvent(true);
	}
	
	void OnDestroy()
	{
		EnableReloadTextureEvent(false);
	}

	/// <summary>
	/// Awake subscribes and OnDestroy unsubscribes, so the static event keeps no destroyed objects.
	/// </summary>
	public void EnableReloadTextureEvent(bool enable)
	{
		if(enable)
			TextureManager.OnReloadTexture += OnReloadTexture;
		else
			TextureManager.OnReloadTexture -= OnReloadTexture;
	}
	
	void OnReloadTexture()
	{
		TextureManager tm = TextureManager.Instance;
		tm.ReloadTextureForGameObject(gameObject);
	}
}
