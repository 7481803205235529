/*
 * Checks the Championship tables through the menu, with the Play helpers starting the game,
 * clicking buttons by object name and waiting. A match is stood in for by setting
 * Championship.lastPlayersMatch and loading the Menu scene. The menu then applies that result to
 * the teams and the stage lists. Starting again with the same prefs object checks what the
 * championship keeps between runs: stage, wins, scores, places and the number of championships.
 * Table reads the stage lists straight from the Championship component, and some tests call its
 * methods to skip the scenes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChampionshipTests
{
    /// <summary>
    /// Looked up again on every use rather than cached, so after a restart each read goes through
    /// Play.Find at that moment.
    /// </summary>
    private static Championship Table { get { return Play.Find<Championship>("ChampionshipTable"); } }

    [Fact]
    public void AWonMatchIsAppliedAfterTheMatchAndTheProgressResumesAfterARestart()
    {
        var prefs = Play.TempPrefs();
        Play.Start(prefs);
        Play.Click("Championship");
        // Before a championship is started, neither the match button nor the share button may
        // show.
        Assert.False(Play.Shown("PlayMatch") || Play.Shown("ShareResult"));
        Play.Click("StartOriginal");
        var stage = Table.GetStage();
        Assert.Equal(24, stage.Count);
        // Teams are expected in group order, four to a group: i / 4 maps indices 0-3 to group 0,
        // 4-7 to group 1 and 20-23 to group 5.
        Assert.Equal(Enumerable.Range(0, 24).Select(i => i / 4), stage.Select(t => t.teamGroup));
        var player = Championship.playersTeam;
        var opponent = Championship.opponentTeam;
        Assert.Equal("Albania", player.teamName);
        Assert.Equal(player.teamGroup, opponent.teamGroup);
        Assert.Equal(1, player.TotalChampionships);

        var selection = Play.Find<TeamSelection>("TeamSelection");
        Play.Click("PlayMatch");
        // Pressing PlayMatch is expected to copy the opponent's Difficulty into
        // MissionManager.difficulty before the preview opens.
        Assert.Equal(opponent.Difficulty, MissionManager.difficulty);
        Play.Wait(1);
        // The preview can raise the difficulty by one, up to 4; such a round starts too.
        MissionManager.difficulty = 4;
        Play.Click("KickOff");
        Assert.Equal(GameMode.Championship, MissionManager.gameMode);
        // The round must take the raised value 4, not the opponent's own difficulty.
        Assert.Equal(4, Mission.current.difficulty);
        Assert.Equal(opponent.tShirt, selection.opponentTShirt.mainTexture);
        Assert.Equal(player.shorts, selection.shorts.mainTexture);
        // Stands in for a won match: the result is set by hand and the menu is loaded, so the menu
        // applies it as after a real game.
        Championship.lastPlayersMatch = MatchResult.Win;
        Play.Find<LevelLoader>("GameManager").LoadMenu();
        Play.Wait(1);

        Assert.Equal("Menu", Play.Scene);
        Assert.True(Play.Shown("ChampionshipPanel"));
        // The result is expected to be cleared once applied, so loading the menu again does not
        // count it twice; a win gives 3 points.
        Assert.Equal(MatchResult.None, Championship.lastPlayersMatch);
        Assert.Equal(1, player.win);
        Assert.Equal(3, player.scores);
        Assert.Equal(1, opponent.lose);
        var nextOpponent = Championship.opponentTeam;
        Assert.NotEqual(opponent, nextOpponent);

        // A fresh start with the same prefs: playersTeam stays null until the championship is
        // opened, then the saved wins, points and next opponent come back and no second
        // championship is counted.
        Play.Start(prefs);
        Assert.Null(Championship.playersTeam);
        Play.Click("Championship");
        Assert.False(Play.Shown("PlayMatch") || Play.Shown("ShareResult"));
        Play.Click("StartOriginal");
        Assert.Equal("Albania", Championship.playersTeam.teamName);
        Assert.Equal(nextOpponent.teamName, Championship.opponentTeam.teamName);
        Assert.Equal(1, Championship.playersTeam.win);
        Assert.Equal(3, Championship.playersTeam.scores);
        Assert.Equal(1, Championship.playersTeam.TotalChampionships);
    }

    [Fact]
    public void ThePlayerWhoWinsEveryMatchGoesThroughEachStageAndFinishesFirstOnce()
    {
        var prefs = Play.TempPrefs();
        Play.Start(prefs);
        Play.Click("Championship");
        Play.Click("StartRandom");
        var player = Championship.playersTeam;
        var sizes = new System.Collections.Generic.List<int>();
        // Seven wins make three group matches and four knockout matches. A size is recorded only
        // when it changes, so the sizes read before matches 4 to 7 (16, 8, 4 and 4) add just three
        // entries after 24.
        for (var match = 0; match < 7; match++)
        {
            if (!sizes.Any() || Table.GetStage().Count != sizes.Last()) sizes.Add(Table.GetStage().Count);
            if (Championship.currentStage == 0)
            {
                var group = Table.GetStage().Skip(player.teamGroup * 4).Take(4).ToList();
                // During the group stage, the player's four-team slice must already be ordered by
                // points, highest first.
                Assert.Equal(group.OrderByDescending(t => t.scores).Select(t => t.scores), group.Select(t => t.scores));
            }
            Assert.True(Play.Shown("PlayMatch"));
            PlayedInTheGame(MatchResult.Win);
        }
        Assert.Equal(new[] { 24, 16, 8, 4 }, sizes);
        Assert.Equal(5, Championship.currentStage);
        Assert.Equal(player, Table.GetStage()[0]);
        Assert.Equal(1, player.Total1stPlaces);
        Assert.Equal(0, player.Total2ndPlaces + player.Total3rdPlaces);
        Assert.False(Play.Shown("PlayMatch"));

        // A finished championship reopened after a restart offers only ShareResult, and its first
        // place is not counted again.
        Play.Start(prefs);
        Play.Click("Championship");
        Play.Click("StartOriginal");
        Assert.Equal(5, Championship.currentStage);
        Assert.False(Play.Shown("PlayMatch"));
        Assert.True(Play.Shown("ShareResult"));
        Assert.Equal(1, Championship.playersTeam.Total1stPlaces);
    }

    /// <summary>The result the Game scene leaves for the Menu, applied by its afterMatch.</summary>
    private static void PlayedInTheGame(MatchResult result)
    {
        Championship.lastPlayersMatch = result;
        // Waits one second so the Menu scene has loaded and applied the result before the caller
        // goes on.
        Play.Find<LevelLoader>("GameSettings").LoadMenu();
        Play.Wait(1);
    }

    [Fact]
    public void APlayersTeamOutsideTheOriginalGroupsAndWeakerThanAllTakesTheWeakestTeamsPlace()
    {
        Play.Start();
        // Every original team's startDifficulty rises by one, and Malta's is not set here, so the
        // test expects Malta to rank below all of them.
        foreach (var team in Resources.LoadAll<Team>("SelectionTeams")) team.startDifficulty++;
        Resources.Add("SelectionTeams", new GameObject("Malta").Add<Team>("teamName", "Malta", "shortName", "MLT").gameObject);
        PlayerPrefs.SetString("PlayerTeam", "Malta");
        // Only reloads the menu so the added team and the PlayerTeam preference are read;
        // MatchResult.None gives no result to apply.
        PlayedInTheGame(MatchResult.None);
        Play.Click("Championship");
        Play.Click("StartOriginal");
        var stage = Table.GetStage();
        Assert.Equal(24, stage.Count);
        Assert.DoesNotContain(stage, t => t.teamName == "Albania");
        Assert.Equal("Malta", stage.Single(t => t == Championship.playersTeam).teamName);
        Assert.Equal(5, Championship.playersTeam.teamGroup);
        Assert.Equal(5, Championship.opponentTeam.teamGroup);
    }

    [Fact]
    public void TheSixteenAreTheGroupWinnersRunnersUpAndFourBestThirds()
    {
        Play.Start();
        Play.Click("Championship");
        Play.Click("StartOriginal");
        // The group stage's list is sorted in place, so it ends holding the final standings.
        var groups = Table.GetStage();
        // Calls the table directly, skipping the scenes, to play the player's three group matches
        // as wins.
        for (var i = 0; i < 3; i++)
        {
            Table.PrepareToPlayersMatch();
            Table.PlayerWin();
        }
        Assert.Equal(1, Championship.currentStage);
        var sixteen = Table.GetStage();
        // 6 group winners, 6 runners-up and the 4 best of the 6 third-placed teams make 16
        // distinct teams; no fourth-placed team goes through.
        Assert.Equal(16, sixteen.Distinct().Count());
        for (var g = 0; g < 6; g++)
        {
            var group = groups.Skip(g * 4).Take(4).ToList();
            Assert.Contains(group[0], sixteen);
            Assert.Contains(group[1], sixteen);
            Assert.DoesNotContain(group[3], sixteen);
        }
        // "2A-2C", then "1D-3DEF": runners-up of A and C, then the winner of D.
        Assert.Equal(groups[1], sixteen[0]);
        // Index 9 is group 9 / 4 = 2 (C) at place 1, its runner-up; index 12 is group 3 (D) at
        // place 0, its winner; the fourth entry is a third from group D, E or F.
        Assert.Equal(groups[9], sixteen[1]);
        Assert.Equal(groups[12], sixteen[2]);
        Assert.Contains(sixteen[3].teamGroup, new[] { 3, 4, 5 });
    }

    [Fact]
    public void APlayerOutOfTheTournamentSeesItPlayedToTheEnd()
    {
        Play.Start();
        Play.Click("Championship");
        Play.Click("StartOriginal");
        var player = Championship.playersTeam;
        for (var i = 0; i < 3; i++)
        {
            // Three lost group matches leave the player out, and the test expects the rest of the
            // tournament to be played to stage 5 without them.
            PlayedInTheGame(MatchResult.Lose);
        }
        Assert.Equal(5, Championship.currentStage);
        Assert.False(Play.Shown("PlayMatch"));
        var standings = Table.GetStage().ToList();
        // Opening the finished tournament again must not replay it: the stage and the final four
        // stay the same.
        Play.Click("StartOriginal");
        Assert.Equal(5, Championship.currentStage);
        Assert.Equal(standings, Table.GetStage());
        Assert.Equal(4, Table.GetStage().Count);
        Assert.DoesNotContain(player, Table.GetStage());
        Assert.Equal(0, player.Total1stPlaces + player.Total2ndPlaces + player.Total3rdPlaces);

        // A restart is expected to rebuild the 24-team group stage and count a second
        // championship; deleting it must remove the saved stage count.
        Play.Click("RestartChampionship");
        Assert.Equal(0, Championship.currentStage);
        Assert.Equal(24, Table.GetStage().Count);
        Assert.Equal(2, player.TotalChampionships);
        Play.Click("DeleteChampionship");
        Assert.False(PlayerPrefs.HasKey("ChampStagesCount"));
    }
}
