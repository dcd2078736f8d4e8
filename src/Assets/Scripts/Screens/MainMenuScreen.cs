/*
 * Drives the main menu: Start applies the user's saved language and subscribes click handlers to
 * the buttons, and OnEnable switches the level and results buttons on or off from the user's
 * progress. Level and results buttons are paired by array position. A level click handler finds
 * the clicked object's index in its array and passes that index to the screen manager, while the
 * other buttons request a screen change.
 */
using UnityEngine;
 
public class MainMenuScreen : BaseScreen 
{
    public UIButton[] levelButtons;
    public UIButton[] levelResultsButtons;
    public UIButton creditsButton;
    public UIButton optionsButton;
    public UIButton howToPlayButton;
    public UIButton dallaLinButton;
    public UILabel userNameLabel;
    
    public override ScreenType Type 
    { 
        get
        {
            return ScreenType.MainMenu;
        } 
    }
    
    void Start()
    {
        Init();
       
        Localization.instance.currentLanguage = GameSetupInfo.Instance.user.language;
        
        // Add callbacks to the different buttons
        DebugUtils.Assert(levelButtons.Length == levelResultsButtons.Length, "We need to have the same number of buttons for playing them or showing the results");
        // Both arrays are indexed by the same i, which is why the assert requires equal lengths.
        for (int i = 0; i < levelButtons.Length; ++i)
        {
            UIEventListener.Get(levelButtons[i].gameObject).onClick += OnStartLevel;
            UIEventListener.Get(levelResultsButtons[i].gameObject).onClick += OnShowLevelResults;
        }
        UIEventListener.Get(creditsButton.gameObject).onClick += OnGoToCredits;
        UIEventListener.Get(optionsButton.gameObject).onClick += OnGoToOptions;
        UIEventListener.Get(howToPlayButton.gameObject).onClick += OnHowToPlay;
        
        // This button is optional, so its handler is added only when it is assigned.
        if (dallaLinButton != null)
            UIEventListener.Get(dallaLinButton.gameObject).onClick += OnDallaLin;
    }
    
    void OnEnable()
    {
        // Unity calls OnEnable before Start, so the buttons are also set up the first time the
        // screen is shown, provided a user already exists.
        if(GameSetupInfo.Instance.user != null)
        {
            EnableLevelButtons();
        }
    }
    
    void Update()
    {
    }
    
    /// <summary>
    /// Covers indices 0 to 6. In the editor every level button is enabled regardless of progress,
    /// while a results button is enabled only when that level's results are marked finished.
    /// </summary>
    void EnableLevelButtons()
    {
        UserInfo userInfo = GameSetupInfo.Instance.user;
        for(int i = 0; i < 7; i++)
        {
            // Level buttons will be enabled if they have been unlocked in the user profile
            // Level results buttons will be enabled only if we have finished
            bool enabled = Application.isEditor ? true : userInfo.IsLevelUnlocked(i);
            levelButtons[i].isEnabled = enabled;
            levelResultsButtons[i].isEnabled = userInfo.GetResults(i).finished;
        }
    }
    
    /// <summary>
    /// Finds which entry in levelButtons was clicked: the third button gives index 2 and
    /// PlayLevel(2). An unmatched object fails the assert and is then ignored.
    /// </summary>
    public void OnStartLevel(GameObject obj)
    {
        int index = -1;
        for(int i = 0; i < levelButtons.Length; ++i)
        {
            if(levelButtons[i].gameObject == obj)
            {
                index = i;
                break;
            }
        }
        DebugUtils.Assert(index >= 0, "Couldn't find the level button associated to this click!");
        if (index < 0)
            return;
        
        manager.PlayLevel(index);
    }
    
    public void OnShowLevelResults(GameObject obj)
    {
        int index = -1;
        for(int i = 0; i < levelResultsButtons.Length; ++i)
        {
            if(levelResultsButtons[i].gameObject == obj)
            {
                index = i;
                break;
            }
        }
        DebugUtils.Assert(index >= 0, "Couldn't find the level button associated to this click!");
        if (index < 0)
            return;
        
        manager.ShowResultsScreen(index);
    }
    
    public void OnGoToLaboratory(GameObject obj)
    {
        manager.PlayLaboratory();
    }

    public void OnGoToCredits(GameObject obj)
    {
        manager.ChangeScreen(ScreenType.Credits);
    }

    public void OnGoToOptions(GameObject obj)
    {
        manager.ChangeScreen(ScreenType.Options);
    }
    
    public void OnHowToPlay(GameObject obj)
    {
        manager.ChangeScreen(ScreenType.HowToPlay);
    }
    
    public void OnDallaLin(GameObject obj)
    {
        Application.OpenURL("http://www.themepark.example");
    }
}
