/*
 * Serializable containers for a list of analytics requests, each a URL with its request time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnalyticsHolder
{
    public List<AnalyticsEntry> Entries = new List<AnalyticsEntry>();
}

[System.Serializable]
public class AnalyticsEntry
{
    public long RequestTime;
    public string URL;
}
