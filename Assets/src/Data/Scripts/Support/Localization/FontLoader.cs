/*
 * Keeps a SpriteText localized. On Awake it loads the font texture and glyph data for the
 * renderer's material and records the starting character size. If AutoLoadTranslations is set, it
 * also shows the text for TranslationKey and repeats the font and text loading on each language
 * change. Text wider than maxWidth is shrunk to fit.
 */
using UnityEngine;

public class FontLoader : MonoBehaviour {
	
	private SpriteText spriteText;
	public bool AutoLoadTranslations = true;
	public int TranslationKey;
	
	public float maxWidth;
	private float originalCharSize;
	
	void Awake()
	{
		spriteText = gameObject.GetComponent<SpriteText>();
		
		UpdateFont();
		
		// Recorded before any fitting, so SetString can always start again from the unshrunk size.
		originalCharSize = spriteText.characterSize;
		
		if( AutoLoadTranslations )
		{
			SetString();
			
			Translations.LanguageChangedEvent += LanguageChangedEventHandler;
		}
	}
	
	public void OnDestroy()
	{
		Translations.LanguageChangedEvent -= LanguageChangedEventHandler;
	}
	
	public void UpdateFont()
	{
		Material material = renderer.sharedMaterial;
			
		TextureManager tm = TextureManager.Instance;
	
		// Always loads the 640x960 set, whatever the current resolution; if no texture is found,
		// the existing one stays in place.
		Texture2D frontTexture = tm.LoadTexture(material.name, TextureManager.RESOLUTION._640X960, true);
		
		if(frontTexture != null)
		{
			renderer.sharedMaterial.mainTexture = frontTexture;
		}
		
		TextAsset fontText = tm.LoadFont(material.name, TextureManager.RESOLUTION._640X960);
		
		// to load language specific symbols
		spriteText.SetFont(fontText, material);
	}
	
	public void SetString()
	{
		SetString(TranslationKey);
	}
	
	public void SetString(int translationKey)
	{
		TranslationKey = translationKey;
		
		string str = Translations.GetString(translationKey);
		
		if( !string.IsNullOrEmpty(str) )
		{
			SetString(str);
		}
	}
	
	public void SetString(string text)
	{
		// Resetting first stops repeated calls from shrinking a size that is already shrunk.
		spriteText.SetCharacterSize(originalCharSize);
		SetCorrectCharacterSize(text);
		spriteText.Text = text;
	}
	
	private void LanguageChangedEventHandler()
	{
		UpdateFont();
		
		SetString(TranslationKey);
	}
	
	private void SetCorrectCharacterSize(string text)
	{
		float unitWidth = spriteText.GetWidth(text);
		
		if(maxWidth > 0 
		&& maxWidth < unitWidth)
		{
			// Example: maxWidth 200, measured width 250 and size 10 give a ratio of 0.8 and a size
			// of 8. A maxWidth of 0 or less turns fitting off.
			float ratio = maxWidth / unitWidth;
			
			float newCharSize =  spriteText.characterSize * ratio;
			
			spriteText.SetCharacterSize(newCharSize);
		}
	}
}
