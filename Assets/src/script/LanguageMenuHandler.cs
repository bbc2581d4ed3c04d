/*
 * Builds the language picker grid and applies the choice. Start refreshes the titles, then makes a
 * button for each supported TextAsset under Resources/Translations. A button's GameObject name
 * holds its language code, which ChangeLanguage passes to Translations before refreshing the
 * titles.
 */
using UnityEngine;

public class LanguageMenuHandler : MonoBehaviour
{
    [SerializeField] private FontLoader _sceneTitle;
    [SerializeField] private SpriteText _sceneSubTitle;
    [SerializeField] private Transform _buttonLocationHelper;
    public GameObject buttonPrefab;
    private int _button;
    private int _row;
    [SerializeField] private int _buttonsOnSameRow = 3;
    [SerializeField] private float _buttonPadding = 25f;

    private void Start()
    {
        UpdateLanguageIndicator();
        foreach(TextAsset asset in Resources.LoadAll ("Translations", typeof(TextAsset)))
        {
            CreateButton(asset.name);
        }
    }
    
    public void ChangeLanguage(IUIObject sender)
    {
		AudioManager._PlaySfx(SFX.ButtonPressed);

        Translations.ChangeLanguage(sender.gameObject.name);
        
        UpdateLanguageIndicator();
    }
    
    private void UpdateLanguageIndicator()
    {
        Languages lang = Translations.CurrentLanguage;
        
        _sceneSubTitle.Text = Translations.EnumToLanguage(lang);
        _sceneTitle.SetString();
        
    }
    
    private void CreateButton(string language)
    {
        // Other assets return before _button and _row advance, so they take no grid slot.
        if (language!= "en_US" && language!= "de_DE" && language!= "zh_CN" && language!= "fr_FR"&& language!= "it_IT" && language!= "es_ES")
            return;
            
        GameObject buttonObj = Instantiate(buttonPrefab) as GameObject;
        // Set after Instantiate, so it replaces the name LanguageButton.Awake gave. Start, which
        // runs later, plays the flag animation of this name, and ChangeLanguage reads it.
        buttonObj.name = language;   

        LanguageButton button = buttonObj.GetComponent<LanguageButton>();
                
        button.Text = Translations.EnumToLanguage((Languages)System.Enum.Parse(typeof(Languages), language));
        button.Button.AddValueChangedDelegate(ChangeLanguage);
        
        buttonObj.transform.parent = this.transform;
        
        Vector3 position = new Vector3(0f,0f,0f);
        position.y = _buttonLocationHelper.localPosition.y - (_row * _buttonPadding);
        // Integer division centres each row: with 3 per row, x = -25*1 + _button*25, giving -25,
        // 0, 25. Each full row moves y down by _buttonPadding.
        position.x = -_buttonPadding *(_buttonsOnSameRow/2) +(_button * _buttonPadding);
        buttonObj.transform.localPosition = position;
        
        _button++;
        
        if (_button == _buttonsOnSameRow)
        {
            _button = 0;
            _row++;
        }
    }
}
