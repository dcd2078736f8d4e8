using UnityEngine;

public class UserInfo
{
	private const int NumLevels = 7;
	
	public string name = "Player";
	public string language = "English";
	public bool music = true;
	public bool sounds = true;
	
	private string id = string.Empty;
	public string Id
	{
		get { return id; }
	}
	
	private GameResults[] bestResults;
	
	public UserInfo()
	{
		bestResults = new GameResults[NumLevels];
		for(int i = 0; i < NumLevels; i++)
		{
			bestResults[i] = new GameResults();
		}
	}
	
	public static string CalculateId(string name)
	{
		return Utils.Hash(name).ToString("X8");
	}
	
	public void SetUserId(string newId)
	{
		id = newId;
	}
	
	public GameResults GetResults(int level)
	{
		return bestResults[level];
	}
	
	public void UpdateBestResults(int level, GameResults results)
	{
		GameResults best = bestResults[level];
		if(best.finished)
		{
			best.timeInSecs = Mathf.Min(best.timeInSecs, results.timeInSecs);
			best.numFootprints = Mathf.Max(best.numFootprints, results.numFootprints);
		}
		else
		{
			best.timeInSecs = results.timeInSecs;
			best.numFootprints = results.numFootprints;
		}
		best.totalFootprints = results.totalFootprints;
		best.finished = true;
	}
	
	public bool IsLevelUnlocked(int level)
	{
		return level == 0 || bestResults[level - 1].finished;
	}
	
	//
	// Persistence
	//
	
	public void Load()
	{
		name = PlayerPrefs.GetString("UserName", name);
		language = PlayerPrefs.GetString("UserLanguage", language);
		music = PlayerPrefs.GetInt("UserMusic", music ? 1 : 0) != 0;
		sounds = PlayerPrefs.GetInt("UserSounds", sounds ? 1 : 0) != 0;
		id = PlayerPrefs.GetString("UserId", id);
		
		for(int i = 0; i < NumLevels; i++)
		{
			string prefix = "Level" + i + "_";
			GameResults results = bestResults[i];
			results.finished = PlayerPrefs.GetInt(prefix + "Finished", 0) != 0;
			results.timeInSecs = PlayerPrefs.GetFloat(prefix + "Time", 0.0f);
			results.numFootprints = PlayerPrefs.GetInt(prefix + "Footprints", 0);
			results.totalFootprints = PlayerPrefs.GetInt(prefix + "TotalFootprints", 0);
		}
	}
	
	public void Save()
	{
		PlayerPrefs.SetString("UserName", name);
		PlayerPrefs.SetString("UserLanguage", language);
		PlayerPrefs.SetInt("UserMusic", music ? 1 : 0);
		PlayerPrefs.SetInt("UserSounds", sounds ? 1 : 0);
		PlayerPrefs.SetString("UserId", id);
		
		for(int i = 0; i < NumLevels; i++)
		{
			string prefix = "Level" + i + "_";
			GameResults results = bestResults[i];
			PlayerPrefs.SetInt(prefix + "Finished", results.finished ? 1 : 0);
			PlayerPrefs.SetFloat(prefix + "Time", results.timeInSecs);
			PlayerPrefs.SetInt(prefix + "Footprints", results.numFootprints);
			PlayerPrefs.SetInt(prefix + "TotalFootprints", results.totalFootprints);
		}
		
		PlayerPrefs.Save();
	}
}
