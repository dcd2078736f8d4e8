/*
 * Lets the user toggle music and sounds and cycle the language. Each change goes straight into the
 * shared user object and the audio settings, and the user is saved only when leaving through the
 * back button.
 */
using UnityEngine;
 
public class OptionsScreen : BaseScreen 
{
    public UIButton backButton;
    public UIButton languageButton;
    public UICheckbox musicCheckbox;
    public UICheckbox soundsCheckbox;

    private MusicController    musicController;
    
    public override ScreenType Type 
    { 
        get
        {
            return ScreenType.Options;
        } 
    }
    
    void Start()
    {
        Init();
        
        // Add callbacks to the different buttons
        UIEventListener.Get(backButton.gameObject).onClick += OnGoBackToMenu;
        UIEventListener.Get(languageButton.gameObject).onClick += OnLanguageButton;
        UIEventListener.Get(musicCheckbox.gameObject).onClick += OnMusicCheckboxChanged;
        UIEventListener.Get(soundsCheckbox.gameObject).onClick += OnSoundsCheckboxChanged;
        
        // Set initial checkbox values
        UserInfo user = GameSetupInfo.Instance.user;
        musicCheckbox.isChecked  = user.music;
        soundsCheckbox.isChecked = user.sounds;
        
        // Find the music controller
        musicController = FindObjectOfType( typeof( MusicController ) ) as MusicController;
    }
    
    void Update()
    {
        
    }
    
    public void OnGoBackToMenu(GameObject obj)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        user.Save();
        manager.ChangeScreen(ScreenType.MainMenu);
    }
    
    public void OnMusicCheckboxChanged(GameObject obj)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        user.music = musicCheckbox.isChecked;
        // A missing MusicController is tolerated here, and the preference is still recorded.
        if (musicController != null)
        {
            musicController.Mute = !user.music;
        }
    }
    
    public void OnSoundsCheckboxChanged(GameObject obj)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        user.sounds = soundsCheckbox.isChecked;
        
        // muteSounds is static, so this applies to every MusicController, and the NGUITools sound
        // volume is set to full or silent to match.
        MusicController.muteSounds = !user.sounds;
        NGUITools.soundVolume = user.sounds? 1:0;
    }
    
    public void OnLanguageButton(GameObject obj)
    {
        Localization loc = Localization.instance;
        int newLangIdx = -1;
        for(int i = 0; i < loc.languages.Length; ++i)
        {
            if(loc.currentLanguage == loc.languages[i].name)
            {
                newLangIdx = i;
                break;
            }
        }
        
        // Advances to the next language and wraps around: with three languages and the current one
        // at index 2, the next is 0. A current language not in the list leaves -1, which becomes
        // 0.
        newLangIdx = (newLangIdx + 1) % loc.languages.Length;
        Localization.instance.currentLanguage = loc.languages[newLangIdx].name;
        
        GameSetupInfo.Instance.user.language = loc.languages[newLangIdx].name;
    }
}
