// Stand-in for the game's analytics client (the analytics server can't be reached here):
// each event is written to the log with its values in place of being sent.
using UnityEngine;

public class MetricsManager
{
    private static MetricsManager instance;

    public static MetricsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MetricsManager();
            }
            return instance;
        }
    }

    public void LevelStarted(string level)
    {
        Debug.Log("Metrics: LevelStarted level=" + level);
    }

    public void LevelFinished(string level, int footprints, int seconds)
    {
        Debug.Log("Metrics: LevelFinished level=" + level + " footprints=" + footprints + " seconds=" + seconds);
    }

    public void LogEvent(string category, string action, string label, int value)
    {
        Debug.Log("Metrics: Event category=" + category + " action=" + action + " label=" + label + " value=" + value);
    }
}
