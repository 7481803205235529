/*
 * Runs a 24-team tournament: six groups of four, then knockout rounds, with every match other than
 * the player's simulated from team difficulty. GenerateGroups or LoadChampionship fills
 * stageTeams. PrepareToPlayersMatch simulates other fixtures until the player's next match is due
 * and picks the opponent. After the real match, PlayerWin, PlayerLose or a pending
 * lastPlayersMatch feeds CheckPlayersMatch, which records the result and moves the schedule on.
 * Each recorded match fires onStageChanged, whose listeners CheckStage and SaveChampionship may
 * promote teams through NextStage and write the state to PlayerPrefs; stage 0 is the groups, 1 to
 * 4 the knockout rounds, 5 the standings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Championship : MonoBehaviour
{
    /// <summary>
    /// 6 groups of 4 give the 24 teams that GenerateGroups, GenerateGroupMatches and NextStage lay
    /// out in consecutive blocks, group i at indices 4i to 4i+3.
    /// </summary>
    const int groupsCount = 6;
    const int teamsInGroup = 4;
    /// <summary>
    /// Stage holding the final and the third-place match; the stage after it, 5, only lists the
    /// final places.
    /// </summary>
    const int finalStage = 4;
    
    /// <summary>
    /// Added by SimulateMatch; a draw gives each side scoresForDraw and counts neither a win nor a
    /// loss.
    /// </summary>
    const int scoresForWin = 3;
    const int scoresForDraw = 1;

    const string playersTeamKey = "ChampPlayersTeam";
    const string opponentTeamKey = "ChampOpponentTeam";
    const string lastPlayersMatchKey = "ChampLastPlayersMatch";
    /// <summary>
    /// Its presence is the marker LoadChampionship checks to decide whether a saved championship
    /// exists.
    /// </summary>
    const string stagesCountKey = "ChampStagesCount";
    const string lastPlayersMatchStageKey = "LastPlayersMatchStage";
    const string groupStageMatchesKey = "GroupStageMatches";
    
    public UnityEvent afterMatch;

    [HideInInspector]
    public UnityEvent onStageChanged;
    
    [HideInInspector]
    public UnityEvent onRestart;
    
    public UnityEvent onPlayersMatchChanged;

    /// <summary>
    /// These statics outlive this component across scene loads, which is how the player's result
    /// and opponent reach the championship scene after the match.
    /// </summary>
    public static int currentStage;

    public static Team playersTeam;
    public static Team opponentTeam;
    public static int lastPlayersMatchStage;
    
    private List<Team> allTeams;
    private List<Team> stageTeams;
    private List<List<Team>> stages;

    //Matches that have not been played yet.
    private List<List<Team>> groupStageMatches;

    public int strongTeamDifficulty = 3;

    /// <summary>
    /// Round-of-16 pairings read by NextStage: a digit 1 to 3 is a group place, letters A to F are
    /// groups, and a third place with several letters takes the first unused third-placed team from
    /// any of them. Entries sit in pairs in stageTeams, so neighbouring entries meet in the next
    /// round.
    /// </summary>
    public string[] playoff = {"2A-2C", "1D-3DEF", "1B-3ACD", "1F-2E", "1C-3ABF", "1E-2D", "1A-3CDE", "2B-2F"};
    
    /// <summary>
    /// Read in blocks of four when originalGroups is set, so the name at index 4i+j goes to group
    /// i, slot j; InsertSelectedTeam may rewrite this array.
    /// </summary>
    public string[] originalTeamsList = {
        "Albania", "France", "Romania", "Switzerland", //A
        "England", "Russia", "Slovakia", "Wales", //B
        "Germany", "Northern Ireland", "Poland", "Ukraine", //C
        "Croatia", "Czech Republic", "Spain", "Turkey", //D
        "Belgium", "Italy", "Republic of Ireland", "Sweden", //E
        "Austria", "Hungary", "Iceland", "Portugal", //F
    };

    public static MatchResult lastPlayersMatch = MatchResult.None;

    private void Start()
    {
        LoadTeams();
        
        // CheckStage is registered before SaveChampionship, so a finished stage is advanced first
        // and the save then holds the new stage.
        onStageChanged.AddListener(CheckStage);
        onStageChanged.AddListener(SaveChampionship);

        if (lastPlayersMatch != MatchResult.None)
        {
            // lastPlayersMatch is static, so a result set before this scene loaded is still
            // pending here.
            afterMatch.Invoke();
        }
    }

    /// <summary>
    /// Resumes a save only when one exists and an opponent was already picked; otherwise it builds
    /// a new championship for TeamSelection.currentTeam. LoadTeams in Start must have run first,
    /// since every lookup goes through allTeams. CheckPlayersMatch then applies any result still
    /// pending.
    /// </summary>
    public void StartChampionship(bool originalGroups)
    {
        var loaded = LoadChampionship();
        if (!loaded || opponentTeam == null)
        {
            playersTeam = TeamSelection.currentTeam;
            if (originalGroups)
            {
                ProceedTeamsDueToOriginalTeamsList();
            }

            ProceedSelectedTeam();

            opponentTeam = null;
            GenerateGroups(originalGroups);
        }

        CheckPlayersMatch();
    }

    /// <summary>
    /// Every Team asset in the Resources folder SelectionTeams; saved data is matched back to these
    /// objects by teamName.
    /// </summary>
    private void LoadTeams()
    {
        allTeams = new List<Team>();
        allTeams.AddRange(Resources.LoadAll<Team>("SelectionTeams"));
    }
    
    /// <summary>
    /// Keeps only teams named in originalTeamsList; if that drops the player's team,
    /// ProceedSelectedTeam adds it back next.
    /// </summary>
    private void ProceedTeamsDueToOriginalTeamsList()
    {
        List<Team> goodTeams = new List<Team>();

        for (int i = 0; i < allTeams.Count; i++)
        {
            if (originalTeamsList.Contains(allTeams[i].teamName))
            {
                goodTeams.Add(allTeams[i]);
            }
        }

        allTeams = goodTeams;
    }

    private void ProceedSelectedTeam()
    {
        if (allTeams.Exists(v => v.teamName == playersTeam.teamName))
        {
            //If playersTeam is already among the loaded teams, do nothing.
            return;
        }

        InsertSelectedTeam();
    }

    /// <summary>
    /// Swaps the player's team in for one loaded team, so the team count is unchanged. The removed
    /// name leaves originalTeamsList, every later name moves one slot earlier and the player's name
    /// takes the last slot, index 23 in group F; e.g. removing index 1 moves the names at 2 to 23
    /// down by one, so later groups change membership.
    /// </summary>
    private void InsertSelectedTeam()
    {
        //Finding the first Team in allTeams that has equal or less difficulty than playersTeam.
        int teamToRemoveIndex
            = allTeams.FindIndex(v => v.Difficulty <= playersTeam.Difficulty);
        
        // When every team is stronger than the player's, the first of the weakest gives way. The
        // removed team's name must be in originalTeamsList.
        if (teamToRemoveIndex < 0)
        {
            teamToRemoveIndex = allTeams.FindIndex(v => v.Difficulty == allTeams.Min(t => t.Difficulty));
        }
        int originalTeamIndexToRemove = originalTeamsList.ToList()
            .FindIndex(v => v == allTeams[teamToRemoveIndex].teamName);

        //Refreshing international teams list.
        var refreshedOriginalTeamsList = originalTeamsList.ToList();
        refreshedOriginalTeamsList.RemoveAt(originalTeamIndexToRemove);

        allTeams.RemoveAt(teamToRemoveIndex);
        
        refreshedOriginalTeamsList.Add(playersTeam.teamName);
        allTeams.Add(playersTeam);
        
        originalTeamsList = refreshedOriginalTeamsList.ToArray();
    }

    private string GetTeamsInStageKey(int stage)
    {
        return "ChampTeamsInStage" + stage;
    }

    private string GetTeamKey(int stage, int index)
    {
        return "ChampTeam-S" + stage + "N" + index + "-";
    }

    private void SaveLastPlayersMatch()
    {
        PlayerPrefs.SetInt(lastPlayersMatchKey, (int)lastPlayersMatch);
    }

    /// <summary>
    /// Writes only the current stage's teams under that stage's keys; earlier stages keep what was
    /// written while they were current. The saved count is currentStage + 1, so the loader replays
    /// stages 0 to currentStage.
    /// </summary>
    private void SaveChampionship()
    {
        PlayerPrefs.SetString(playersTeamKey, playersTeam.teamName);
        if (opponentTeam != null)
        {
            PlayerPrefs.SetString(opponentTeamKey, opponentTeam.teamName);
        }

        PlayerPrefs.SetInt(stagesCountKey, currentStage + 1);
        
        PlayerPrefs.SetInt(lastPlayersMatchStageKey, lastPlayersMatchStage);
        
        PlayerPrefs.SetInt(GetTeamsInStageKey(currentStage), stageTeams.Count);
        for (int i = 0; i < stageTeams.Count; i++)
        {
            var team = stageTeams[i];

            var key = GetTeamKey(currentStage, i);
            PlayerPrefs.SetString(key + "Name", team.teamName);
            PlayerPrefs.SetInt(key + "Scores", team.scores);
            PlayerPrefs.SetInt(key + "Games", team.games);
            PlayerPrefs.SetInt(key + "Win", team.win);
            PlayerPrefs.SetInt(key + "Lose" , team.lose);
            PlayerPrefs.SetInt(key + "Group", team.teamGroup);
        }

        // Unplayed group matches are stored by team name, pair i under the prefix plus i plus 0 or
        // 1; the list empties as group matches are played.
        PlayerPrefs.SetInt("GroupStageMatchesCount", groupStageMatches.Count);
        for (int i = 0; i < groupStageMatches.Count; i++)
        {
            var match = groupStageMatches[i];
            PlayerPrefs.SetString(groupStageMatchesKey + i + "0", match[0].teamName);
            PlayerPrefs.SetString(groupStageMatchesKey + i + "1", match[1].teamName);
        }
    }

    /// <summary>
    /// Returns false when no save marker exists. Otherwise it restores the match list first,
    /// because the replay below fires SaveChampionship, which reads it. Each stage is then rebuilt
    /// by setting currentStage, refilling stageTeams from the stored names and firing
    /// onStageChanged. Values are written onto the shared Team assets, so the last stage loaded
    /// leaves its values in place.
    /// </summary>
    private bool LoadChampionship()
    {
        if (!PlayerPrefs.HasKey(stagesCountKey)) {
            return false;
        }

        groupStageMatches = new List<List<Team>>();
        var matchesCount = PlayerPrefs.GetInt("GroupStageMatchesCount");
        for (int i = 0; i < matchesCount; i++)
        {
            List<Team> match = new List<Team>();
            for (int j = 0; j < 2; j++)
            {
                var teamName = PlayerPrefs.GetString(groupStageMatchesKey + i + j);

                foreach (var it in allTeams)
                {
                    if (it.teamName == teamName)
                    {
                        match.Add(it);
                        break;
                    }
                }
            }
            groupStageMatches.Add(match);
        }

        var playersTeamName = PlayerPrefs.GetString(playersTeamKey);
        var opponentTeamName = PlayerPrefs.GetString(opponentTeamKey);
        
        bool loadedResult = false;
        // A result set in this session is kept. A stored one is read only so onPlayersMatchChanged
        // listeners can show it, then cleared below so CheckPlayersMatch does not apply it a
        // second time.
        if (lastPlayersMatch == MatchResult.None)
        {
            lastPlayersMatch = (MatchResult) PlayerPrefs.GetInt(lastPlayersMatchKey, 
                (int)MatchResult.None);
            loadedResult = true;
        }

        var stagesCount = PlayerPrefs.GetInt(stagesCountKey);
        lastPlayersMatchStage = PlayerPrefs.GetInt(lastPlayersMatchStageKey);

        for (int i = 0; i < stagesCount; i++)
        {
            currentStage = i;
            var stageTeamsCount = PlayerPrefs.GetInt(GetTeamsInStageKey(i));

            stageTeams = new List<Team>();
            for (int j = 0; j < stageTeamsCount; j++)
            {
                var teamKey = GetTeamKey(i, j);
                var teamName = PlayerPrefs.GetString(teamKey + "Name");

                foreach (var it in allTeams)
                {
                    if (it.teamName == teamName)
                    {
                        it.scores = PlayerPrefs.GetInt(teamKey + "Scores");
                        it.games = PlayerPrefs.GetInt(teamKey + "Games");
                        it.win = PlayerPrefs.GetInt(teamKey + "Win");
                        it.lose = PlayerPrefs.GetInt(teamKey + "Lose");
                        it.teamGroup = PlayerPrefs.GetInt(teamKey + "Group");
                        
                        stageTeams.Add(it);

                        if (it.teamName == playersTeamName)
                        {
                            playersTeam = it;
                        }

                        if (it.teamName == opponentTeamName)
                        {
                            opponentTeam = it;
                        }
                        
                        break;
                    }
                }
            }
            
            // currentStage is set before this call because both listeners read it.
            onStageChanged.Invoke();
        }
        
        onPlayersMatchChanged.Invoke();

        if (loadedResult)
        {
            lastPlayersMatch = MatchResult.None;
        }

        return true;
    }

    /// <summary>
    /// Deleting the stage count makes LoadChampionship report no save, so StartChampionship
    /// generates new groups.
    /// </summary>
    public void Restart(bool originalGroups)
    {
        DeleteChampionship();
        StartChampionship(originalGroups);
        onRestart.Invoke();
    }

    /// <summary>
    /// Only three keys are removed; the rest are overwritten by the next save or ignored once the
    /// stage count is gone. The opponent key must go because SaveChampionship skips it while
    /// opponentTeam is null, and a stale name would otherwise be read back on load.
    /// </summary>
    public static void DeleteChampionship()
    {
        PlayerPrefs.DeleteKey(stagesCountKey);
        PlayerPrefs.DeleteKey(lastPlayersMatchKey);
        PlayerPrefs.DeleteKey(opponentTeamKey);
    }
    
    /// <summary>
    /// Advances once every team in the stage has played its quota: 3 games in the groups, one
    /// against each other member, and 1 in a knockout round. NextStage fires onStageChanged again,
    /// which re-enters this check for the new stage.
    /// </summary>
    private void CheckStage()
    {
        int gamesCountThreshold = currentStage == 0 ? 3 : 1;
        bool move = true;
        
        foreach (var team in stageTeams)
        {
            if (team.games < gamesCountThreshold)
            {
                move = false;
                break;
            }
        }

        if (move)
        {
            NextStage();
        }
    }

    public void PlayerWin()
    {
        lastPlayersMatch = MatchResult.Win;
        CheckPlayersMatch();
    }

    public void PlayerLose()
    {
        lastPlayersMatch = MatchResult.Lose;
        CheckPlayersMatch();
    }
    
    public void StartMatch()
    {
        // opponentTeam must already be set by PrepareToPlayersMatch or by loading.
        MissionManager.difficulty = opponentTeam.Difficulty;
        MissionManager.gameMode = GameMode.Championship;
    }

    /// <summary>
    /// Simulates other fixtures until GetMatch returns the player's pair, takes the other team of
    /// that pair as opponent and records the stage it is played in. TotalChampionships is counted
    /// only at the first pairing of a championship.
    /// </summary>
    public void PrepareToPlayersMatch()
    {
        var teams = SimulateToTeamMatch(playersTeam);
        
        //If championship has just began, opponentTeam is null.
        if (opponentTeam == null)
        {
            playersTeam.TotalChampionships++;
        }

        opponentTeam = playersTeam == teams[0] ? teams[1] : teams[0];
        lastPlayersMatchStage = currentStage;
        
        onPlayersMatchChanged.Invoke();
        SaveChampionship();
        SaveLastPlayersMatch();
    }

    /// <summary>
    /// Applies a pending Win or Lose to the two real teams, then moves the schedule on and, when
    /// the player has dropped out of the stage, simulates the rest of the championship.
    /// </summary>
    public void CheckPlayersMatch()
    {
        if (lastPlayersMatch == MatchResult.Win)
        {
            SimulateMatch(playersTeam, opponentTeam, MatchResult.Win);
        }
        else if (lastPlayersMatch == MatchResult.Lose)
        {
            SimulateMatch(opponentTeam, playersTeam, MatchResult.Win);
        }

        if (lastPlayersMatch != MatchResult.None)
        {
            onPlayersMatchChanged.Invoke();
            SaveLastPlayersMatch();
            
            // currentStage still equals the stage of the player's match when their pair was not
            // the last one; simulating up to and through the last pair completes the round. In the
            // groups, or when the round has already advanced, other fixtures run until the
            // player's next match.
            if (currentStage != 0 && currentStage == lastPlayersMatchStage)
            {
                var teams = SimulateToTeamMatch(stageTeams[stageTeams.Count - 1]);
                SimulateMatch(teams[0], teams[1], GetPartlyRandomMatchResult(teams[0], teams[1]));
            }
            else {
                SimulateToTeamMatch(playersTeam);
            }

            bool playerExists = false;

            var teamsToCheck = stageTeams;

            // At the final stage stageTeams is the final pair followed by the third-place pair, so
            // only the first two count; a player in the third-place match has it simulated by
            // SimulateToTheEnd.
            if (currentStage == finalStage)
            {
                teamsToCheck = teamsToCheck.GetRange(0, 2);
            }

            foreach (var it in teamsToCheck)
            {
                if (it.Equals(playersTeam))
                {
                    playerExists = true;
                }
            }

            if (!playerExists)
            {
                SimulateToTheEnd();
            }

            onStageChanged.Invoke();
            lastPlayersMatch = MatchResult.None;
            
            // lastPlayersMatchStage is the stage of the match just played; a new opponent is
            // picked here only after a knockout match, and none once the standings are reached.
            if (lastPlayersMatchStage != 0 && currentStage <= finalStage)
            {
                PrepareToPlayersMatch();
            }
        }
    }
    
    /// <summary>
    /// The outcome is fixed by Difficulty alone, seen from firstTeam: 4 against 2 gives Win, 2
    /// against 4 gives Lose, 3 against 3 gives Draw.
    /// </summary>
    private MatchResult GetPartlyRandomMatchResult(Team firstTeam, Team secondTeam)
    {
        MatchResult result;

        if (firstTeam.Difficulty > secondTeam.Difficulty)
        {
            result = MatchResult.Win;
        } else
        {
            result = firstTeam.Difficulty < secondTeam.Difficulty ? MatchResult.Lose : MatchResult.Draw;
        }

        return result;
    }

    /// <summary>
    /// After the Lose swap, a is the winner. In the group stage the pair leaves the schedule in
    /// either order and the groups are resorted. A knockout draw only adds a point to each side,
    /// leaving the pair's sort order in NextStage to choose who goes through.
    /// </summary>
    private void SimulateMatch(Team a, Team b, MatchResult result = MatchResult.Win)
    {
        if (result == MatchResult.Lose)
        {
            var t = a;
            a = b;
            b = t;
        }

        if (result == MatchResult.Draw)
        {
            a.scores += scoresForDraw;
            b.scores += scoresForDraw;
        }
        else
        {
            a.scores += scoresForWin;
            a.win += 1;
            b.lose += 1;
        }

        if (currentStage == 0)
        {
            foreach (var it in groupStageMatches)
            {
                if (it[0] == a && it[1] == b || it[0] == b && it[1] == a) {
                    // Removing during the foreach works only because the loop breaks at once.
                    groupStageMatches.Remove(it);
                    break;
                }
            }
        }

        a.games += 1;
        b.games += 1;

        if (currentStage == 0)
        {
            SortGroups();
        }
        onStageChanged.Invoke();
    }

    /// <summary>
    /// Each pass simulates through the last pair of the current stage, which completes it;
    /// NextStage, reached through onStageChanged, raises currentStage until it passes finalStage.
    /// </summary>
    private void SimulateToTheEnd()
    {
        while (currentStage <= finalStage)
        {
            var teams = SimulateToTeamMatch(stageTeams[stageTeams.Count - 1]);
            SimulateMatch(teams[0], teams[1], GetPartlyRandomMatchResult(teams[0], teams[1]));
        }
    }

    public List<Team> GetStage()
    {
       return stageTeams;
    }

    /// <summary>
    /// Builds the next stage from the blocks of the current one. After the groups, winners and
    /// runners-up are taken by group index, since group i sits in block i. Knockout stages keep the
    /// first team of each pair. Stage 4 lists the semi-final winners and then the losers, so the
    /// losers meet for third place, and stage 5 records the final places.
    /// </summary>
    public void NextStage()
    {
        var groups = stageTeams;
        var firstPlaces = new List<Team>();
        var secondPlaces = new List<Team>();
        var thirdPlaces = new List<Team>();

        // The groups are already sorted after every match; knockout pairs are sorted here, so
        // Team's comparison decides which team of each pair is taken as first.
        if (currentStage != 0)
        {
            SortGroups();
        }
        
        currentStage++;
        stageTeams = new List<Team>();

        int groupSize = currentStage == 1 ? teamsInGroup : 2;
        for (int i = 0; i < groups.Count / groupSize; i++)
        {
            int groupIndex = i * groupSize;
            firstPlaces.Add(groups[groupIndex]);
            secondPlaces.Add(groups[groupIndex + 1]);
            if (currentStage == 1)
            {
                thirdPlaces.Add(groups[groupIndex + 2]);
            }
        }

        if (currentStage == 1)
        {
            // The sort order decides which third-placed team each multi-letter slot receives,
            // since AddTeamToStage takes the first suitable team in this list.
            thirdPlaces.Sort();

            foreach (var it in playoff)
            {
                int firstTeamPlace = -1;
                int secondTeamPlace = -1;
                
                List<int> firstTeamGroup = new List<int>();
                List<int> secondTeamGroup = new List<int>();

                bool first = true;
                // For "1D-3DEF": '1' sets the first place to 1, 'D' adds group 3, '-' switches
                // sides, '3' sets the second place to 3 and 'D', 'E', 'F' add groups 3, 4 and 5.
                foreach (var c in it)
                {
                    if (c == '-')
                    {
                        first = false;
                    } else if (c > '0' && c < '4')
                    {
                        int place = c - '0';
                        if (first)
                        {
                            firstTeamPlace = place;
                        }
                        else
                        {
                            secondTeamPlace = place;    
                        }
                    } else if (c >= 'A' && c <= 'F')
                    {
                        int group = c - 'A';
                        if (first)
                        {
                            firstTeamGroup.Add(group);
                        } 
                        else
                        {
                            secondTeamGroup.Add(group);    
                        }
                    }
                }
                
                AddTeamToStage(firstTeamPlace, firstTeamGroup, firstPlaces, secondPlaces, thirdPlaces);
                AddTeamToStage(secondTeamPlace, secondTeamGroup, firstPlaces, secondPlaces, thirdPlaces);
            }
        } else if (currentStage < finalStage)
        {
            stageTeams = firstPlaces;   
        } else if (currentStage == finalStage)
        {
            stageTeams.AddRange(firstPlaces);
            stageTeams.AddRange(secondPlaces);
        } else
        {
            // Stage 4, sorted in pairs, gives firstPlaces as the final winner and the third-place
            // winner, and secondPlaces as their opponents; either team of the third-place match
            // counts as a third place for the player.
            Team firstTeam = firstPlaces[0];
            Team secondTeam = secondPlaces[0];
            Team thirdTeam = firstPlaces[1];
            Team fourthTeam = secondPlaces[1];

            if (firstTeam == playersTeam)
            {
                playersTeam.Total1stPlaces++;    
            } else if (secondTeam == playersTeam)
            {
                playersTeam.Total2ndPlaces++;
            } else if (thirdTeam == playersTeam || fourthTeam == playersTeam)
            {
                playersTeam.Total3rdPlaces++;
            }

            stageTeams.Add(firstTeam);
            stageTeams.Add(secondTeam);
            stageTeams.Add(thirdTeam);
            stageTeams.Add(fourthTeam);
        }

        // Every team entering the new stage is reset before onStageChanged listeners see it.
        foreach (var team in stageTeams)
        {
            team.ResetValues();
        }
        onStageChanged.Invoke();
    }

    /// <summary>
    /// Places 1 and 2 index firstPlaces or secondPlaces by the first group given. Place 3 takes and
    /// removes the first listed third-placed team from any of the given groups, so none is drawn
    /// twice; if none is left, nothing is added.
    /// </summary>
    private void AddTeamToStage(int teamPlace, List<int> teamGroup, List<Team> firstPlaces, 
        List<Team> secondPlaces, List<Team> thirdPlaces)
    { 
        if (teamPlace != 3)
        {
            var refPlace = teamPlace == 1 ? firstPlaces : secondPlaces;
            stageTeams.Add(refPlace[teamGroup[0]]);
        } else
        {
            foreach (var it in thirdPlaces)
            {
                if (teamGroup.Contains(it.teamGroup))
                {
                    stageTeams.Add(it);
                    thirdPlaces.Remove(it);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Plays fixtures in schedule order until GetMatch returns a pair containing team, then returns
    /// that pair unplayed. Past the final stage the loop stops, and the returned pair may not hold
    /// team.
    /// </summary>
    public List<Team> SimulateToTeamMatch(Team team)
    {
        var match = GetMatch();
        while (!match[0].Equals(team) && !match[1].Equals(team))
        {
            // Which side is passed first does not change the outcome, since
            // GetPartlyRandomMatchResult and the Lose swap in SimulateMatch treat both orders
            // alike.
            int teamIndex = Random.Range(0, 2);
            var chosenTeam = match[teamIndex];
            var opponentTeam = match[1 - teamIndex];
            teamIndex = currentStage == 0 ? Random.Range(0, 3) : Random.Range(0, 2);
            var result = GetPartlyRandomMatchResult(chosenTeam, opponentTeam);
            SimulateMatch(chosenTeam, opponentTeam, result);
            match = GetMatch();
            if (currentStage > finalStage)
            {
                break;
            }
        }

        return match;
    }

    /// <summary>
    /// In the group stage it returns the first unplayed match whose teams have played equally
    /// often, so a group plays round by round: from the order (0,1),(0,2),(0,3),(1,2),(1,3),(2,3)
    /// it gives (0,1) first, then (2,3), because 0 and 1 now have one game each.
    /// </summary>
    public List<Team> GetMatch()
    {
        var result = new List<Team>();

        if (currentStage == 0)
        {
            for (var i = 0; i < groupStageMatches.Count; i++)
            {
                result = groupStageMatches[i];
                if (result[0].games == result[1].games)
                {
                    return result;
                }
            }
        }

        Team firstTeam = null, secondTeam = null;
        
        // Keeps the first team with the fewest games and, as second, the first later team with
        // fewer games than the current second. For pairs a,b,c,d at 0 games this gives (a,b); once
        // a and b have 1 game, c replaces a and d replaces b, giving (c,d).
        foreach (var it in stageTeams)
        {
            if (firstTeam == null || it.games < firstTeam.games)
            {
                firstTeam = it;
            } else if (secondTeam == null || it.games < secondTeam.games)
            {
                secondTeam = it;
            }
        }
        
        result.Add(firstTeam);
        result.Add(secondTeam);
       
        return result;
    }

    /// <summary>
    /// Resets the championship state and fills stageTeams group by group. With original set, each
    /// slot takes the team named in originalTeamsList, and a missing name stops generation before
    /// any match is built. Otherwise a group's first slot draws a random team at or above
    /// strongTeamDifficulty, and later slots draw weaker teams, falling back to strong ones when
    /// the weak run out.
    /// </summary>
    private void GenerateGroups(bool original)
    {
        lastPlayersMatch = MatchResult.None;
        opponentTeam = null;
        currentStage = 0;
        lastPlayersMatchStage = 0;
        
        List<Team> strongTeams = new List<Team>();
        List<Team> weakTeams = new List<Team>();
        
        foreach (var it in allTeams)
        {
            if (it.startDifficulty >= strongTeamDifficulty)
            {
                strongTeams.Add(it);
            }
            else
            {
                weakTeams.Add(it);
            }
        }

        stageTeams = new List<Team>();

        for (int i = 0; i < groupsCount; i++)
        {
            for (int j = 0; j < teamsInGroup; j++)
            {
                List<Team> teams = null;

                if (original)
                {
                    var teamName = originalTeamsList[i * teamsInGroup + j];
                    
                    foreach (var it in allTeams)
                    {
                        if (it.teamName == teamName)
                        {
                            teams = new List<Team>();
                            teams.Add(it);
                            break;
                        }
                    }

                    if (teams == null)
                    {
                        return;
                    }
                }
                else
                {
                    if ((j == 0 || weakTeams.Count == 0) && strongTeams.Count > 0)
                    {
                        teams = strongTeams;
                    }
                    else if (weakTeams.Count > 0)
                    {
                        teams = weakTeams;
                    }
                    else
                    {
                        // This leaves only the current group's slot loop; later groups stay short
                        // as well because both pools remain empty.
                        break;
                    }
                }

                // In original mode teams has a single entry, so the index is 0 and RemoveAt only
                // touches that temporary list.
                var randomIndex = Random.Range(0, teams.Count);
                
                teams[randomIndex].ResetValues();
                teams[randomIndex].teamGroup = i;

                stageTeams.Add(teams[randomIndex]);
                teams.RemoveAt(randomIndex);
            }
        }
        
        SortGroups();
        GenerateGroupMatches();
        onStageChanged.Invoke();
    }

    /// <summary>
    /// Creates every pairing inside each block of four, 6 per group and 36 in all. It runs after
    /// SortGroups, which only reorders within blocks, so block i is still group i.
    /// </summary>
    private void GenerateGroupMatches()
    {
        groupStageMatches = new List<List<Team>>();
        for (int i = 0; i < groupsCount; i++)
        {
            for (int j = 0; j < teamsInGroup; j++)
            {
                for (int k = j + 1; k < teamsInGroup; k++)
                {
                    var match = new List<Team>();
                    match.Add(stageTeams[i * teamsInGroup + j]);
                    match.Add(stageTeams[i * teamsInGroup + k]);
                    groupStageMatches.Add(match);
                }
            }
        }
    }

    /// <summary>
    /// Sorts each block in place with Team's default comparison: blocks of four in the groups,
    /// pairs in the knockout stages. No team crosses a block boundary, so group membership and
    /// pairings survive the sort.
    /// </summary>
    private void SortGroups()
    {
        var groupsize = currentStage == 0 ? teamsInGroup : 2;
        var start = 0;
        while (groupsize * start < stageTeams.Count)
        {
            stageTeams.Sort(start * groupsize, groupsize, null);
            start++;
        }
    }
}
