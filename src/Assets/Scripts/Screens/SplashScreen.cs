/*
 * First screen: Start applies the user's language and audio preferences to the checkboxes and
 * controllers and wires the buttons. Both login paths end in FillInUserNameAndGoToMenu, which
 * stores the name, saves the user, logs a LogIn metric with the user id and moves to the main
 * menu. The play button derives an id from the name when needed, while the login button waits for
 * an asynchronous callback that supplies the id and name.
 */
using UnityEngine;
 
public class SplashScreen : BaseScreen 
{
    public UIButton playButton;
    public UIButton facebookLogInButton;
    public UICheckbox musicCheckbox;
    public UICheckbox soundsCheckbox;
    
    private MusicController    musicController;
    
    public override ScreenType Type 
    { 
        get
        {
            return ScreenType.SplashScreen;
        } 
    }
    
    void Start()
    {
        Init();
        
        Localization.instance.currentLanguage = GameSetupInfo.Instance.user.language;
        
        // Add callbacks to the different buttons
        UIEventListener.Get(playButton.gameObject).onClick += OnGoToMenu;
        UIEventListener.Get(facebookLogInButton.gameObject).onClick += OnFacebookLogIn;
        UIEventListener.Get(musicCheckbox.gameObject).onClick += OnMusicCheckboxChanged;
        UIEventListener.Get(soundsCheckbox.gameObject).onClick += OnSoundsCheckboxChanged;
        
        // Update the music state
        UserInfo user = GameSetupInfo.Instance.user;
        musicController = FindObjectOfType(typeof(MusicController)) as MusicController;
        // Unlike the checkbox handlers, this line assumes a MusicController is present in the
        // scene.
        musicController.Mute = !user.music;
        MusicController.muteSounds = !user.sounds;
        NGUITools.soundVolume = user.sounds? 1:0;
        musicCheckbox.isChecked  = user.music;
        soundsCheckbox.isChecked = user.sounds;
    }
    
    void OnEnable()
    {
        
    }

    void Update()
    {
        
    }

    void FillInUserNameAndGoToMenu(string playerName)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        user.name = playerName;
        user.Save();
        
        MetricsManager.Instance.LogEvent("Game", "LogIn", user.Id, 0);
        
        manager.ChangeScreen(ScreenType.MainMenu);
    }
    
    #region button callbacks
    public void OnFacebookLogIn(GameObject obj)
    {
        FacebookMgr.Instance.AsyncGetCurrentUser(OnGetCurrentUserFinished);
    }
    
    public void OnGoToMenu(GameObject obj)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        // An id of four characters or fewer is replaced with one calculated from the current name
        // before continuing.
        if(user.Id.Length <= 4)
        {
            // Calculate user ids from username
            user.SetUserId(UserInfo.CalculateId(user.name));
        }
        FillInUserNameAndGoToMenu(user.name);
    }
    
    /// <summary>
    /// The manager parameter hides the screen's own manager inside this method, and the screen
    /// change happens in FillInUserNameAndGoToMenu, which uses the screen's member. The id is set
    /// before saving, and this metric is logged after the switch is requested.
    /// </summary>
    public void OnGetCurrentUserFinished(FacebookMgr manager)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        user.SetUserId(manager.UserId);
        
        FillInUserNameAndGoToMenu(manager.UserName);
        
        MetricsManager.Instance.LogEvent("Facebook", "LogInUsingFacebook", string.Empty, 0);
    }
    
    public void OnMusicCheckboxChanged(GameObject obj)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        user.music = musicCheckbox.isChecked;
        if (musicController != null)
        {
            musicController.Mute = !user.music;
        }
    }
    
    public void OnSoundsCheckboxChanged(GameObject obj)
    {
        UserInfo user = GameSetupInfo.Instance.user;
        user.sounds = soundsCheckbox.isChecked;
        
        MusicController.muteSounds = !user.sounds;
        NGUITools.soundVolume = user.sounds? 1:0;
    }
    #endregion button callbacks
}
