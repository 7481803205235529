/*
 * Checks the match scene through the Play helpers and Program's simulated touches, given in screen
 * pixels. Start opens the menu, ToGame enters a mode, and Shoot, Miss and Wait play rounds and
 * move the clock. Results are read from static state such as GameManager's counters,
 * StrikeController.lastStrike and Championship.playersTeam. They are also read from what the stub
 * components record: Animator states, triggers and parameters, AudioSource clips, and Text values.
 * Tests that check what is saved across a restart pass the same TempPrefs object to both starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The mask must hold exactly one active target group, or Single throws, so this also checks
    /// that only one group shows; the group's first child is taken as the centre target.
    /// </summary>
    private static Target CenterTarget(string mask)
    {
        var group = Play.Find(mask).transform.Cast<Transform>().Single(g => g.gameObject.activeSelf);
        return group.GetChild(0).GetComponent<Target>();
    }

    [Fact]
    public void TheRoundPutsTheStrikerOnAPositionShowsOneTargetGroupAndBuildsTheWallAndDefender()
    {
        Play.Start();
        Play.Click("Balls");
        Play.Wait(1);
        Assert.True(Play.Find<MatchPreview>("MatchPreview").IsActive);
        Assert.True(Play.Shown("FarCrowd"));
        Play.Click("KickOff");
        // Balls mode is expected to start with five balls and to show only the balls and score
        // counters.
        Assert.Equal(5, GameManager.Balls);
        Assert.True(Play.Shown("BallsCounter") && Play.Shown("ScoresCounter"));
        Assert.False(Play.Shown("TimeCounter") || Play.Shown("GoalsCounter") || Play.Shown("TargetsCounter"));
        var striker = Play.Find("Striker").transform.position;
        // The striker must stand within 0.01 of one of the Positions children.
        Assert.Contains(Play.Find("Positions").transform.Cast<Transform>(), p => Vector3.Distance(p.position, striker) < 0.01f);
        Assert.NotNull(CenterTarget("GoalMask"));
        // wallOnField is a private static field, so it is read by reflection with a null instance;
        // renaming it breaks this lookup.
        var wall = (GameObject)typeof(WallCreator).GetField("wallOnField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.True(wall.activeInHierarchy);
        // The wall stands 9.15 units from the striker, checked to two decimal places.
        Assert.Equal(9.15f, Vector3.Distance(wall.transform.position, striker), 2);
        Assert.True(Play.Shown("Defender"));
    }

    [Fact]
    public void ATargetMissionKeepsItsTargetsAcrossRounds()
    {
        Play.Start();
        Play.Click("Training");
        Play.ToGame("Mission2");
        var group = CenterTarget("TrainingGoalMask").transform.parent;
        // A miss costs a ball but must keep the same active target group for the next round.
        Play.Miss();
        Assert.Equal(group, CenterTarget("TrainingGoalMask").transform.parent);
        Assert.Equal(2, GameManager.Balls);
    }

    [Fact]
    public void ASwipeFromTheBallKicksItAtTheGoalAndFakeStrikeKicksTheSameShotAgain()
    {
        Play.Start();
        Play.ToGame("Balls");
        var ball = Play.Find<Rigidbody>("Ball");
        var earlier = StrikeController.lastStrike;
        // Starts 240 px left of the ball at (540, 552), so it must not kick.
        Program.Swipe(300, 552, 300, 1100);
        // A swipe let go before the strike length does not let the next touch start away from the ball.
        Program.Swipe(540, 552, 540, 570, 2);
        Program.Swipe(540, 600, 540, 1100);
        Play.Wait(1);
        // After these three swipes the ball is still kinematic and lastStrike is the same object,
        // so none of them kicked.
        Assert.True(ball.isKinematic);
        Assert.Same(earlier, StrikeController.lastStrike);

        Program.Swipe(540, 552, 540, 1100);
        Play.Wait(0.6f);
        Assert.False(ball.isKinematic);
        var firstVelocity = ball.velocity;
        // A straight swipe up from the ball kicks it toward negative x and upward, with no spin.
        Assert.True(firstVelocity.x < -15f && firstVelocity.y > 0f);
        Assert.Equal(0f, StrikeController.lastStrike.spinForce);
        // Five seconds after the kick the ball is expected to be kinematic again, ready for the
        // next round.
        Play.Wait(4.4f);
        Assert.True(ball.isKinematic);

        var striker = Play.Find<StrikeController>("Striker");
        // Replaying the recorded strike must give about the same velocity: x and z to one decimal
        // place, y within 0.5.
        striker.StartCoroutine(striker.FakeStrike(StrikeController.lastStrike));
        Play.Wait(0.6f);
        Assert.Equal(firstVelocity.x, ball.velocity.x, 1);
        Assert.Equal(firstVelocity.z, ball.velocity.z, 1);
        Assert.InRange(ball.velocity.y, firstVelocity.y - 0.5f, firstVelocity.y + 0.5f);
    }

    [Fact]
    public void ACurvedSwipeSpinsTheBallSideways()
    {
        Play.Start();
        Play.ToGame("Balls");
        Program.Touch("Began", "540", "552");
        // The path runs straight up from the ball, then bends right to x 760, which must give a
        // positive spinForce.
        foreach (var point in new[] { "540 650", "540 750", "540 850", "540 950", "600 1030", "680 1080", "760 1100" })
        {
            var xy = point.Split(' ');
            Program.Touch("Moved", xy[0], xy[1]);
        }
        Program.Touch("Ended", "760", "1100");
        Play.Wait(0.6f);
        Assert.True(StrikeController.lastStrike.spinForce > 0f);
        var ball = Play.Find<Rigidbody>("Ball");
        var side = ball.velocity.z;
        Play.Wait(0.3f);
        // A change of more than 0.5 in sideways speed within 0.3 s shows a force still acting
        // after the kick.
        Assert.True(System.Math.Abs(ball.velocity.z - side) > 0.5f);
    }

    [Fact]
    public void AGoalCountsAndTheHitTargetAddsItsRewardTurnsGreenAndHides()
    {
        Play.Start();
        Play.ToGame("TimeTrial");
        var target = CenterTarget("GoalMask");
        Play.Shoot(wait: 1.5f);
        Assert.Equal(1, GameManager.Goals);
        Assert.True(target.WasHit);
        Assert.Equal(target.scores, GameManager.Scores);
        // The trial starts at 60 s, and the hit target adds target.time. One to three seconds are
        // expected to have run, so with target.time 5 the clock must read between 62 and 64.
        Assert.InRange(GameManager.Time, 60f + target.time - 3f, 60f + target.time - 1f);
        Assert.Equal(Color.green.g, target.GetComponent<Image>().color.g);
        // 0.7 s after turning green the hit target must be hidden.
        Play.Wait(0.7f);
        Assert.False(target.gameObject.activeSelf);
    }

    [Fact]
    public void AHitThatWouldOvershootAnExactScoreTurnsTheTargetRedAndCostsABall()
    {
        Play.Start();
        Play.Click("Training");
        Play.ToGame("Mission1");
        var target = CenterTarget("TrainingGoalMask");
        Play.Shoot();
        Assert.Equal(1, GameManager.Goals);
        // In Mission1 the goal counts but the target gives no points, turns red, stays active and
        // costs a ball, leaving two.
        Assert.Equal(0, GameManager.Scores);
        Assert.False(target.WasHit);
        Assert.Equal(Color.red.r, target.GetComponent<Image>().color.r);
        Assert.True(target.gameObject.activeSelf);
        Assert.Equal(2, GameManager.Balls);
    }

    [Fact]
    public void AWonTrainingMissionIsRecordedAndItsTargetStays()
    {
        Play.Start();
        Play.Click("Training");
        Play.ToGame("Mission0");
        var target = CenterTarget("TrainingGoalMask");
        Assert.False(PrefsManager.IsMissionComplete(0));
        Play.Shoot();
        // Winning Mission0 must show the win panel, save the mission as complete and leave the
        // target showing.
        Assert.True(Play.Shown("TrainingWinPanel"));
        Assert.True(PrefsManager.IsMissionComplete(0));
        Assert.True(target.WasHit && target.gameObject.activeSelf);
    }

    [Fact]
    public void AChampionshipMatchIsLostByMissingAndWonByScoringAndTheMenuAppliesEach()
    {
        Play.Start();
        Play.Click("Championship");
        Play.Click("StartOriginal");
        var player = Championship.playersTeam;
        Play.ToGame("PlayMatch");
        // Three misses lose the match; the loss is applied only once LoseMenu leads back to the
        // menu.
        for (var i = 0; i < 3; i++) Play.Miss();
        Assert.True(Play.Shown("LosePanel"));
        Assert.Equal(MatchResult.Lose, Championship.lastPlayersMatch);
        Play.Click("LoseMenu");
        Play.Wait(1);
        Assert.Equal(1, player.lose);

        Play.ToGame("PlayMatch");
        // Shoots at most three times, stopping as soon as the win panel appears.
        for (var i = 0; i < 3 && !Play.Shown("WinPanel"); i++) Play.Shoot();
        Assert.True(Play.Shown("WinPanel"));
        Play.Click("WinMenu");
        Play.Wait(1);
        Assert.Equal(1, player.win);
    }

    [Fact]
    public void TimeTrialEndsWhenTheTimeIsOutAndTheCounterShowsTenths()
    {
        Play.Start();
        Play.ToGame("TimeTrial");
        Play.Wait(1.5f);
        // The counter shows seconds with one decimal: after 1.5 s it must read 58.x or 59.x.
        Assert.Matches(@"^5[89]\.\d$", Play.Text("TimeCounter"));
        Play.Wait(59);
        Assert.Equal(0f, GameManager.Time);
        // At zero time the game is not over until the round in play ends, here by a miss.
        Assert.False(Play.Shown("GameOverPanel"));
        Play.Miss();
        Assert.True(Play.Shown("GameOverPanel"));
    }

    [Fact]
    public void TheBestScoreIsKeptPerMode()
    {
        var prefs = Play.TempPrefs();
        Play.Start(prefs);
        Play.ToGame("Balls");
        GameManager.Score(40);
        Play.Start(prefs);
        Play.ToGame("Balls");
        GameManager.Score(10);
        // A later, lower score with the same prefs keeps 40 as the Balls best, and TimeTrial keeps
        // its own best of 0.
        Assert.Equal(40, GameManager.BestScores);
        Assert.Equal(0, GameManager.GetBestScores(GameMode.TimeTrial));
    }

    [Fact]
    public void TheKeeperDivesTowardTheShotMirroredForTheOtherSideAndResetsEachRound()
    {
        Play.Start();
        Play.ToGame("Balls");
        var keeper = Play.Find<Animator>("Goalkeeper");
        var striker = Play.Find("Striker").transform.position;
        // The keeper starts one unit from the origin, on the striker's side of it.
        Assert.Equal(1f, Vector3.Distance(keeper.transform.position, Vector3.zero), 2);
        Assert.True(Vector3.Distance(keeper.transform.position, striker) < Vector3.Distance(Vector3.zero, striker));
        Play.Shoot(wait: 1.5f);
        Assert.StartsWith("Middle", keeper.lastTrigger);
        Play.Wait(3.5f);
        // 3.5 s after the dive both Animator layers must be back at Idle.
        Assert.Equal("Idle", keeper.states[0]);
        Assert.Equal("Idle", keeper.states[1]);
        Play.Shoot(440, 1100, wait: 1.5f);
        Assert.StartsWith("Side", keeper.lastTrigger);
        // A shot at x 440 gives a Side dive with Mirror set; one at x 640 clears Mirror.
        Assert.Equal(true, keeper.parameters["Mirror"]);
        Play.Wait(3.5f);
        Play.Shoot(640, 1100, wait: 1.5f);
        Assert.Equal(false, keeper.parameters["Mirror"]);
    }

    [Fact]
    public void TheDefenderTacklesWhenTheBallTouchesIt()
    {
        Play.Start();
        Play.ToGame("Balls");
        var defender = Play.Find<Animator>("Defender");
        // No trigger before the kick, then Tackle once the shot reaches the defender.
        Assert.Null(defender.lastTrigger);
        Play.Shoot(wait: 1);
        Assert.Equal("Tackle", defender.lastTrigger);
    }

    [Fact]
    public void APinchZoomsTheCameraAndSwitchesTheCrowdAndAStrikeMovesTheCameraUp()
    {
        Play.Start();
        Play.ToGame("Balls");
        var camera = Camera.main;
        // Two fingers 280 px apart move to 320 px apart, which must zoom to 40°. At 880 px apart
        // the view is 30°, and at 80 px apart it is back to 60°. The crowd switches from far to
        // close at 40° and back at 60°.
        Program.Touch("Began", "400", "900", "Began", "680", "900");
        Program.Touch("Moved", "380", "900", "Moved", "700", "900");
        Assert.Equal(40f, camera.fieldOfView, 3);
        Assert.True(Play.Shown("CloseCrowd") && !Play.Shown("FarCrowd"));
        Program.Touch("Moved", "100", "900", "Moved", "980", "900");
        Assert.Equal(30f, camera.fieldOfView, 3);
        Program.Touch("Moved", "500", "900", "Moved", "580", "900");
        Assert.Equal(60f, camera.fieldOfView, 3);
        Assert.True(Play.Shown("FarCrowd") && !Play.Shown("CloseCrowd"));

        var animator = camera.GetComponent<Animator>();
        Play.Shoot(wait: 1);
        // A strike plays MoveUp on the camera's Animator; four seconds later it is back at
        // Default.
        Assert.Equal("MoveUp", animator.states[0]);
        Play.Wait(4);
        Assert.Equal("Default", animator.states[0]);
    }

    [Fact]
    public void RoundFeedbackShowsPhrasesParticlesTimeBonusAndPlaysSounds()
    {
        Play.Start();
        Play.ToGame("Balls");
        Assert.Contains(Play.Text("RoundPhraseText"), new[] { "YOUR KICK", "TAKE AIM" });
        Assert.Equal("KICK OFF!", Play.Text("WelcomePhraseText"));
        // Cleared by the test so it can check that a goal does not set the welcome phrase again.
        Play.Find<Text>("WelcomePhraseText").text = "";
        Play.Shoot(wait: 1.5f);
        Assert.Contains(Play.Text("ScorePhraseText"), new[] { "GOAL!", "WHAT A SHOT!", "TOP CORNER!" });
        // A goal shows confetti, which must be gone 3.5 s later.
        Assert.True(Play.Shown("Confetti"));
        Play.Wait(3.5f);
        Assert.False(Play.Shown("Confetti"));
        Assert.Equal("", Play.Text("WelcomePhraseText"));

        Play.Find<TimeBonusText>("TimeBonus").OnTimeBonus(5);
        // The bonus text reads "+5 sec" and must be empty again after 1.6 s.
        Assert.Equal("+5 sec", Play.Text("TimeBonus"));
        Play.Wait(1.6f);
        Assert.Equal("", Play.Text("TimeBonus"));

        // In the match scene the music source still holds "Menu theme" and plays, and the
        // SoundManager must have a playing "Crowd noise" source.
        var music = Play.Find<AudioSource>("BackgroundMusic");
        Assert.Equal("Menu theme", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Contains(Play.Find("SoundManager").GetComponents<AudioSource>(), s => s.clip.name == "Crowd noise" && s.isPlaying);
    }

    [Fact]
    public void TheSceneryMovesFlashesAndFollowsTheBall()
    {
        Play.Start();
        Play.ToGame("Balls");
        var flag = Play.Find("Flag").transform;
        var photographer = Play.Find<Animator>("Photographer");
        var before = flag.position;
        Play.Wait(5.5f);
        Assert.NotEqual(before.z, flag.position.z);
        // After 5.5 s the flag must have moved along z and stay between 30 and 34.
        Assert.InRange(flag.position.z, 30f, 34f);
        Assert.Equal("Default", photographer.states[0]);
        Assert.InRange(System.Math.Abs(photographer.transform.localPosition.z), 0.001f, 5f);
        var tv = Play.Find("TvCamera").transform;
        var midpoint = (Play.Find("Ball").transform.position + Vector3.zero) / 2f;
        // The TV camera must point within 5° of the midpoint between the ball and the origin.
        Assert.True(Vector3.Angle(tv.forward, midpoint - tv.position) < 5f);
        Assert.Equal(0.875f, Play.Find("Sponsor").transform.localScale.x, 3);
        var ballBoy = Play.Find("BallBoy").transform.position;
        Assert.True(Play.Shown("BallBoy") && System.Math.Abs(ballBoy.z) == 8f);
        var footballer = Play.Find("Footballer").transform;
        footballer.localPosition = new Vector3(3, 0, 3);
        Play.Shoot();
        // Compares the printed vectors, so differences too small to show in the printed form still
        // pass.
        Assert.Equal(new Vector3(0, 0, -1).ToString(), footballer.localPosition.ToString());
    }

    [Fact]
    public void StatisticsCountChampionshipKicksGoalsAndHitsAndShowDashesForNone()
    {
        Play.Start();
        Play.Click("Championship");
        Play.Click("StartOriginal");
        Play.ToGame("PlayMatch");
        Play.Shoot();
        var player = Championship.playersTeam;
        // One championship shot is expected to count as one kick, one goal and one target hit.
        Assert.Equal(1, player.TotalKicks);
        Assert.Equal(1, player.TotalGoals);
        Assert.Equal(1, player.TotalHits);
        Play.Click("PauseButton");
        // Giving up from the pause menu is counted as a lost match.
        Play.Click("GiveUp");
        Play.Wait(1);
        Play.Click("Statistics");
        Assert.Equal("ALB", Play.Text("ShortName"));
        Assert.Equal("1", Play.Text("TotalKicks"));
        Assert.Equal("1", Play.Text("TotalChampionships"));
        // The statistics screen shows "-" for a total of zero first places.
        Assert.Equal("-", Play.Text("Total1stPlaces"));
        Assert.Equal(1, player.lose);
    }
}
