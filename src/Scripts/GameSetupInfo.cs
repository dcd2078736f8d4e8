using UnityEngine;

public class GameSetupInfo : MonoBehaviour
{
	// Singleton, kept alive between the scenes
	private static GameSetupInfo instance;
	public static GameSetupInfo Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(GameSetupInfo)) as GameSetupInfo;
				if(instance == null)
				{
					GameObject setupObj = new GameObject("GameSetupInfo");
					DontDestroyOnLoad(setupObj);
					instance = setupObj.AddComponent<GameSetupInfo>();
					instance.user.Load();
				}
			}
			return instance;
		}
	}
	
	// Saved user profile
	public UserInfo user = new UserInfo();
	
	// Level being played
	public GameResults results = new GameResults();
	public int levelIndex;
	public string levelName = string.Empty;
	
	// Scene to be loaded by the loading scene
	public string nextLevel = string.Empty;
}
