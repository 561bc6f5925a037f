// Stand-in for the Wwise sound engine (the global AkSoundEngine and AK.Wwise). Nothing is played:
// posted events and RTPC values are recorded for the host to read.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<(string eventName, GameObject gameObject)> postedEvents = new List<(string, GameObject)>();
    public static readonly Dictionary<string, float> rtpcValues = new Dictionary<string, float>();

    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        postedEvents.Add((eventName, gameObject));
        return (uint)postedEvents.Count;
    }

    public static void SetRTPCValue(string name, float value) => rtpcValues[name] = value;
}

namespace AK.Wwise
{
    public class Event { }
}
