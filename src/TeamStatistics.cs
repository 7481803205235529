using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes one team's totals into UI Text fields. Zero values show as a dash. shortName and flag are
/// optional and skipped when unassigned, and a missing team flag leaves the current sprite in
/// place. Every other field must be assigned.
/// </summary>
public class TeamStatistics : MonoBehaviour
{
    public Text shortName;
    public Image flag;
    public Text totalChampionships;
    public Text total1stPlaces;
    public Text total2ndPlaces;
    public Text total3rdPlaces;
    public Text totalKicks;
    public Text totalGoals;
    public Text totalHits;

    public void DisplayStatisctics(Team team)
    {
        if (shortName != null) shortName.text = team.shortName;
        if (flag != null && team.flag != null) flag.sprite = team.flag;
        totalChampionships.text = Format(team.TotalChampionships);
        total1stPlaces.text = Format(team.Total1stPlaces);
        total2ndPlaces.text = Format(team.Total2ndPlaces);
        total3rdPlaces.text = Format(team.Total3rdPlaces);
        totalKicks.text = Format(team.TotalKicks);
        totalGoals.text = Format(team.TotalGoals);
        totalHits.text = Format(team.TotalHits);
    }

    /// <summary>
    /// Only exactly zero becomes "-"; any other value, including a negative one, is printed as a
    /// number.
    /// </summary>
    private string Format(int value)
    {
        if (value == 0)
        {
            return "-";
        }
        else
        {
            return value.ToString();
        }
    }
}
