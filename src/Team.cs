/*
 * Describes one team: inspector data, standings for the current championship kept only in memory,
 * and lifetime statistics stored in PlayerPrefs under keys prefixed with the team name. Teams
 * order themselves by standings through CompareTo, and Difficulty rises with the championship
 * stage up to a cap.
 */
using System;
using UnityEngine;


public class Team : MonoBehaviour, IComparable<Team>
{
    /// <summary>
    /// Upper bound for Difficulty, however far the championship goes.
    /// </summary>
    private const int maxDifficulty = 3;
    
    public string teamName;
    public string shortName;
    public Sprite flag;

    public int startDifficulty;

    public Texture tShirt,
        shorts,
        bigFlag;

    /// <summary>
    /// These standings are not serialized, so they start at 0 each run, and ResetValues clears all
    /// of them except teamGroup.
    /// </summary>
    [NonSerialized, HideInInspector] public int scores;
    [NonSerialized, HideInInspector] public int games;
    [NonSerialized, HideInInspector] public int win;
    [NonSerialized, HideInInspector] public int lose;
    [NonSerialized, HideInInspector] public int teamGroup;

    public int Difficulty
    {
        // For example, startDifficulty 1 at stage 3 gives Min(4, 3) = 3.
        get { return Mathf.Min(startDifficulty + Championship.currentStage, maxDifficulty); }
    }

    public void ResetValues()
    {
        scores = 0;
        games = 0;
        win = 0;
        lose = 0;
    }
    
    /// <summary>
    /// Writes 0 into every stored statistic of this team, so the reset persists across runs.
    /// </summary>
    public void ResetStatistics()
    {
        TotalChampionships = 0;
        Total1stPlaces = 0;
        Total2ndPlaces = 0;
        Total3rdPlaces = 0;
        TotalKicks = 0;
        TotalGoals = 0;
        TotalHits = 0;
    }
    
    /// <summary>
    /// Sorting with this comparison puts higher scores first, and ties fall back to a
    /// culture-sensitive comparison of team names.
    /// </summary>
    public int CompareTo(Team other)
    {
        if (scores.CompareTo(other.scores) != 0)
        {
            // Negating reverses the order: scores 9 against 6 returns -1, so the team with 9 sorts
            // ahead.
            return -scores.CompareTo(other.scores);
        }

        return teamName.CompareTo(other.teamName);
    }
    
    /// <summary>
    /// Each statistic reads and writes PlayerPrefs directly, so every increment is stored at once,
    /// and an unset key reads as 0.
    /// </summary>
    public int TotalChampionships
    {
        get { return PlayerPrefs.GetInt(TotalChampionshipsKey); }
        set { PlayerPrefs.SetInt(TotalChampionshipsKey, value); }
    }
    
    public int Total1stPlaces
    {
        get { return PlayerPrefs.GetInt(Total1stPlacesKey); }
        set { PlayerPrefs.SetInt(Total1stPlacesKey, value); }
    }
    
    public int Total2ndPlaces
    {
        get { return PlayerPrefs.GetInt(Total2ndPlacesKey); }
        set { PlayerPrefs.SetInt(Total2ndPlacesKey, value); }
    }
    
    public int Total3rdPlaces
    {
        get { return PlayerPrefs.GetInt(Total3rdPlacesKey); }
        set { PlayerPrefs.SetInt(Total3rdPlacesKey, value); }
    }
    
    public int TotalKicks
    {
        get { return PlayerPrefs.GetInt(TotalKicksKey); }
        set { PlayerPrefs.SetInt(TotalKicksKey, value); }
    }
    
    public int TotalGoals
    {
        get { return PlayerPrefs.GetInt(TotalGoalsKey); }
        set { PlayerPrefs.SetInt(TotalGoalsKey, value); }
    }
    
    public int TotalHits
    {
        get { return PlayerPrefs.GetInt(TotalHitsKey); }
        set { PlayerPrefs.SetInt(TotalHitsKey, value); }
    }

    /// <summary>
    /// Keys are the team name plus a fixed suffix, so two teams with the same name share
    /// statistics. Changing a name or a suffix leaves the old saved values unread.
    /// </summary>
    private string TotalChampionshipsKey
    {
        get { return teamName + "TotalChampionship"; }
    }
    
    private string Total1stPlacesKey
    {
        get { return teamName + "Total1stPlaces"; }
    }
    
    private string Total2ndPlacesKey
    {
        get { return teamName + "Total2ndPlaces"; }
    }
    
    private string Total3rdPlacesKey
    {
        get { return teamName + "Total3dPlaces"; }
    }
    
    private string TotalKicksKey
    {
        get { return teamName + "TotalKicks"; }
    }
    
    private string TotalGoalsKey
    {
        get { return teamName + "TotalGoals"; }
    }
    
    private string TotalHitsKey
    {
        get { return teamName + "TotalHits"; }
    }
}
