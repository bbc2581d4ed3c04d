/*
 * Wraps one language-choice button. Awake names the object after the current language; a caller
 * may rename it before Start, which plays the flag animation of that name.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    [SerializeField] private PackedSprite _flag;
    [SerializeField] private UIButton _button;
    [SerializeField] private SpriteText _text;
	
    private void Awake()
    {
        gameObject.name = Translations.CurrentLanguage.ToString();
    }
	
    private void Start()
    {
        _flag.PlayAnim(name);        
    }

    public UIButton Button
    {
        get { return _button; }
    }

    public string Text
    {
        get { return _text.Text; }
        set { _text.Text = value; }
    }

}
