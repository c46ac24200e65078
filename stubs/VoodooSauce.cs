// Stand-in for the VoodooSauce publishing SDK: no A/B service or analytics here, so the cohort is
// a field that stays "" unless set, and events are logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class VoodooSauce
{
    public static string cohort = "";

    public static string GetPlayerCohort() => cohort;

    public static void TrackCustomEvent(string eventName, Dictionary<string, object> eventProperties)
    {
        Debug.Log($"TrackCustomEvent({eventName}, {string.Join(", ", eventProperties.Select(p => p.Key + "=" + p.Value))})");
    }
}
