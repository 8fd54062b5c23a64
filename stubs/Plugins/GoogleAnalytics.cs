// Stand-in for the analytics plug-in (not its code): it sends nothing and prints each event.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics Instance;

    void Awake()
    {
        Instance = this;
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        print("Analytics stand-in: " + category + " / " + action + " / " + label + " / " + value);
    }
}
