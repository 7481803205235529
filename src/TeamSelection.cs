/*
 * Loads every Team asset under the Resources folder "SelectionTeams" and lets the player cycle
 * through them in alphabetical order of their names. The choice is saved to PlayerPrefs on each
 * change and restored in Awake, falling back to the first sorted name. The choice is kept in the
 * static currentTeam so other code can read it. DisplayTeam and the championship methods write
 * textures onto shared material assets, so every renderer using those materials changes with them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TeamSelection : MonoBehaviour
{
    private const string teamKey = "PlayerTeam";
    public Text teamName;
    public Image teamFlag;
    public Text teamNumber;
    public Material tShirt;
    public Material shorts;
    public Material opponentTShirt;
    public Material opponentShorts;

    /// <summary>
    /// Set in Awake and on every change; becomes null if a saved name no longer matches any loaded
    /// team.
    /// </summary>
    public static Team currentTeam;
    private List<Team> teams;
    private List<string> teamNames;

	private void Awake () 
    {
        teams = new List<Team>();
        teams.AddRange(Resources.LoadAll<Team>("SelectionTeams"));

        teamNames = new List<string>();
        foreach(Team t in teams)
        {
            teamNames.Add(t.teamName);
        }
        // Only the names are sorted; teams stays in load order, so cycling order and the shown
        // index follow the sorted names.
        teamNames.Sort();

        if (!LoadTeam())
        {
            // Covers both a missing key and a saved name that matches no team; throws if no teams
            // were loaded, because the list is then empty.
            currentTeam = GetTeam(teamNames[0]);
        }
        DisplayTeam();
    }

    private void Restart ()
    {
        // Clears only the saved key, so the next Awake falls back to the first sorted team;
        // currentTeam itself is left unchanged.
        DeleteTeam();
        teamName.text = currentTeam.teamName;
        gameObject.SetActive(true);
    }

    public void NextTeam ()
    {
        ChangeTeam(ChangeDirection.Next);
    }

    public void PrevTeam ()
    {
        ChangeTeam(ChangeDirection.Previous);
    }

    private enum ChangeDirection
    {
        Next,
        Previous
    }

    private void ChangeTeam (ChangeDirection change)
    {
        // Wraps in both directions: with 5 names, Next from index 4 gives 5 % 5 = 0, and Previous
        // from 0 gives -1, which becomes 4.
        int teamId = teamNames.IndexOf(currentTeam.teamName);

        if (change == ChangeDirection.Next)
        {
            teamId++;
            teamId %= teamNames.Count;
        }
        else if (change == ChangeDirection.Previous)
        {
            teamId--;
            if (teamId < 0)
            {
                teamId = teamNames.Count - 1;
            }
        }

        currentTeam = GetTeam(teamNames[teamId]);
        DisplayTeam();
        SaveTeam();
    }

    private void SaveTeam()
    {
        PlayerPrefs.SetString(teamKey, currentTeam.teamName);
    }

    private bool LoadTeam ()
    {
        bool containsTeam = PlayerPrefs.HasKey(teamKey);
        if (containsTeam)
        {
            string teamName = PlayerPrefs.GetString(teamKey);
            currentTeam = GetTeam(teamName);
        }
        // If the key exists but its name matches no team, GetTeam has already set currentTeam to
        // null and this returns false.
        return containsTeam && currentTeam != null;
    }

    private Team GetTeam (string teamName)
    {
        // Linear search returning the first team with that exact name, or null.
        foreach (Team team in teams)
        {
            if (team.teamName == teamName)
            {
                return team;
            }
        }
        return null;
    }

    private void DeleteTeam ()
    {
        PlayerPrefs.DeleteKey(teamKey);
    }

    private void DisplayTeam ()
    {
        teamName.text = currentTeam.teamName.ToUpper();
        teamFlag.sprite = currentTeam.flag;
        // The position in the sorted names is counted from 1: the third of 8 names shows "3/8".
        teamNumber.text = (teamNames.IndexOf(currentTeam.teamName) + 1) + "/" + teams.Count;
        tShirt.mainTexture = currentTeam.tShirt;
        shorts.mainTexture = currentTeam.shorts;
    }

    public void ChangeFormForChampionship()
    {
        tShirt.mainTexture = Championship.playersTeam.tShirt;
        shorts.mainTexture = Championship.playersTeam.shorts;
        opponentTShirt.mainTexture = Championship.opponentTeam.tShirt;
        opponentShorts.mainTexture = Championship.opponentTeam.shorts;
    }

    public void RandomOpponent()
    {
        // GetRange copies the list, so Remove affects only the copy and teams keeps the player's
        // team.
        List<Team> temporaryTeams = teams.GetRange(0, teams.Count);
        temporaryTeams.Remove(Championship.playersTeam);
        // The integer Random.Range excludes its upper bound, so any remaining team can be chosen.
        Team opponent = temporaryTeams[Random.Range(0, temporaryTeams.Count)];
        opponentTShirt.mainTexture = opponent.tShirt;
        opponentShorts.mainTexture = opponent.shorts;
    }
}
