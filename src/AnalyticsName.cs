
/// <summary>
/// Three analytics screen names, numbered 0, 1 and 2 in order.
/// </summary>
public enum AnalyticsName { INTRO, SETTINGS, SONGS }
