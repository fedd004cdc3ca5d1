using UnityEngine;

/// <summary>
/// Game event reporting; each event is printed to the log.
/// </summary>
public class StatisticsManager
{
    static StatisticsManager g_instance = null;

    public static StatisticsManager GetInstance()
    {
        if (g_instance == null)
        {
            g_instance = new StatisticsManager();
        }

        return g_instance;
    }

    public void Report(string event_name)
    {
        Debug.Log("statistics: " + event_name);
    }

    public void Report(string event_name, long value)
    {
        Debug.Log("statistics: " + event_name + " " + value);
    }
}
