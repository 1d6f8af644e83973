// Stand-in for the AppsFlyer SDK: says each tracked event on the console.
using System.Collections.Generic;

public class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) =>
        UnityEngine.Debug.Log("AppsFlyer: " + eventName);
}
