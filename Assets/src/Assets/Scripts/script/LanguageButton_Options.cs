/*
 * Shows the current language's flag by loading material Flags/<language> onto the sprite, then
 * attaching a TextureLoader.
 */
using UnityEngine;

public class LanguageButton_Options : MonoBehaviour
{
    [SerializeField] private SimpleSprite _flag;
    
    private void Start()
    {
        _flag.renderer.material = Resources.Load("Flags/" + Translations.CurrentLanguage.ToString()) as Material;
        _flag.gameObject.AddComponent<TextureLoader>();
    }
}
