/*
 * Plays winMusic on the scene's MusicController once, on the first Update. The back button shows
 * the results for level index 6 before switching to the results screen.
 */
using UnityEngine;
 
public class NewspaperScreen : BaseScreen 
{
    public UIButton backButton;
    public AudioClip winMusic;
    
    private bool swappedWinMusic;
    
    public override ScreenType Type 
    { 
        get
        {
            return ScreenType.Newspaper;
        } 
    }
    
    void Start()
    {
        Init();
        
        // Add callbacks to the different buttons
        UIEventListener.Get(backButton.gameObject).onClick += OnGoToResults;
    }
    
    void Update()
    {
        if(!swappedWinMusic)
        {
            // The flag is set before the search, so the swap is attempted only once even when no
            // controller or clip is found.
            swappedWinMusic = true;
            
            MusicController musicController = FindObjectOfType(typeof(MusicController)) as MusicController;
            if(musicController != null && winMusic != null)
            {
                musicController.audio.clip = winMusic;
                musicController.audio.Play();
            }
        }
    }

    public void OnGoToResults(GameObject obj)
    {
        manager.ShowResultsScreen(6);
        manager.ChangeScreen(ScreenType.LevelResults);
    }
}
