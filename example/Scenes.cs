using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's build: the assets under Resources and the three scenes, Menu, Loading and Game, as
/// builders that make the objects a scene file holds. Art is blank.
/// </summary>
public static class Scenes
{
    public const string InfinityEnergy = "infinity_energy";

    private static Material tShirt, shorts, opponentTShirt, opponentShorts;
    private static GameObject[] walls;

    public static void Register()
    {
        RegisterAssets();
        SceneManager.Register("Menu", BuildMenu);
        SceneManager.Register("Loading", BuildLoading);
        SceneManager.Register("Game", BuildGame);
    }

    private static void RegisterAssets()
    {
        tShirt = new Material { name = "TShirt" };
        shorts = new Material { name = "Shorts" };
        opponentTShirt = new Material { name = "OpponentTShirt" };
        opponentShorts = new Material { name = "OpponentShorts" };

        // Name, short name and start difficulty of the 24 teams; the strong ones have 3.
        var teams = new[]
        {
            "Albania ALB 0", "France FRA 3", "Romania ROU 1", "Switzerland SUI 2",
            "England ENG 3", "Russia RUS 1", "Slovakia SVK 1", "Wales WAL 2",
            "Germany GER 3", "Northern Ireland NIR 0", "Poland POL 2", "Ukraine UKR 1",
            "Croatia CRO 2", "Czech Republic CZE 1", "Spain ESP 3", "Turkey TUR 1",
            "Belgium BEL 3", "Italy ITA 3", "Republic of Ireland IRL 1", "Sweden SWE 1",
            "Austria AUT 2", "Hungary HUN 0", "Iceland ISL 0", "Portugal POR 3",
        };
        foreach (var line in teams)
        {
            var parts = line.Split(' ');
            var teamName = string.Join(" ", parts, 0, parts.Length - 2);
            var team = new GameObject(teamName).Add<Team>(
                "teamName", teamName, "shortName", parts[parts.Length - 2],
                "startDifficulty", int.Parse(parts[parts.Length - 1]),
                "flag", new Sprite { name = teamName + " flag" },
                "tShirt", new Texture2D(1, 1) { name = teamName + " shirt" },
                "shorts", new Texture2D(1, 1) { name = teamName + " shorts" },
                "bigFlag", new Texture2D(1, 1) { name = teamName + " big flag" });
            Resources.Add("SelectionTeams", team.gameObject);
        }

        // Championship missions for each difficulty MissionManager can reach; each can be won by goals on target.
        for (var d = 0; d <= 4; d++)
        {
            AddMission("Missions", "Goals " + d, "difficulty", d, "goals", 2, "balls", 3);
            AddMission("Missions", "Scores " + d, "difficulty", d, "scores", 50, "balls", 3);
            AddMission("Missions", "Targets " + d, "difficulty", d, "targets", 1, "balls", 3);
        }

        // Training missions, indexed by name, each with the position and target group of that index.
        AddMission("Training", "0", "difficulty", 0, "goals", 1);
        AddMission("Training", "1", "difficulty", 1, "scores", 25, "scoresEqualsOnly", true, "balls", 3);
        AddMission("Training", "2", "difficulty", 2, "targets", 2, "balls", 3);

        walls = new GameObject[4];
        for (var i = 0; i < walls.Length; i++)
        {
            var wall = new GameObject("Wall " + (i + 1));
            wall.Add<BoxCollider>("center", new Vector3(0, 0.9f, 0), "size", new Vector3(0.6f * (i + 1), 1.8f, 0.4f));
            walls[i] = wall;
            Resources.Add("Walls", wall);
        }

        UnityPurchasing.prices[InfinityEnergy] = "$2.99";
        UnityPurchasing.prices["balls_pack"] = "$0.99";
        Resources.Add("IAP", new GameObject(InfinityEnergy).Add<ShopItem>("id", InfinityEnergy, "type", ProductType.NonConsumable).gameObject);
        Resources.Add("IAP", new GameObject("balls_pack").Add<ShopItem>("id", "balls_pack", "type", ProductType.Consumable).gameObject);
    }

    private static void AddMission(string folder, string name, params object[] fields)
    {
        Resources.Add(folder, new GameObject(name).Add<Mission>(fields).gameObject);
    }

    private static void BuildMenu()
    {
        var settings = Build.Object("GameSettings");
        var gameSettings = settings.Add<GameSettings>();
        var selector = settings.Add<GameModeSelector>();
        var loader = settings.Add<LevelLoader>();
        var share = settings.Add<ShareButton>();
        Build.Object("UnityIAP").Add<UnityIAP>();
        Build.Object("Music").Add<AudioClipPlayer>("clip", new AudioClip { name = "Menu theme", length = 90f },
            "playOnAwake", true, "loop", true, "playInBackground", true);

        var canvas = Build.Ui("Canvas", null).transform;
        var teamPanel = Build.Ui("TeamSelection", canvas);
        var teamSelection = teamPanel.Add<TeamSelection>(
            "teamName", Build.Label("TeamName", teamPanel.transform),
            "teamFlag", Build.Ui("TeamFlag", teamPanel.transform).AddComponent<Image>(),
            "teamNumber", Build.Label("TeamNumber", teamPanel.transform),
            "tShirt", tShirt, "shorts", shorts, "opponentTShirt", opponentTShirt, "opponentShorts", opponentShorts);
        Build.Button("PrevTeam", teamPanel.transform, teamSelection.PrevTeam);
        Build.Button("NextTeam", teamPanel.transform, teamSelection.NextTeam);

        var championshipPanel = Build.Ui("ChampionshipPanel", canvas, false);
        var trainingPanel = Build.Ui("TrainingPanel", canvas, false);
        var modes = Build.Ui("GameModes", canvas).transform;
        Build.Button("Championship", modes, selector.Championship, () => championshipPanel.SetActive(true));
        Build.Button("TimeTrial", modes, selector.TimeTrial, teamSelection.RandomOpponent, loader.LoadGame);
        Build.Button("OneMiss", modes, selector.OneMiss, teamSelection.RandomOpponent, loader.LoadGame);
        Build.Button("Balls", modes, selector.Balls, teamSelection.RandomOpponent, loader.LoadGame);
        Build.Button("Training", modes, selector.Training, () => trainingPanel.SetActive(true));
        for (var i = 0; i < 3; i++)
        {
            var id = i;
            Build.Button("Mission" + i, trainingPanel.transform, () => gameSettings.SetGameMode("Training"),
                () => gameSettings.SetMissionId(id), teamSelection.RandomOpponent, loader.LoadGame);
        }

        var statisticsPanel = Build.Ui("StatisticsPanel", canvas, false);
        var statistics = statisticsPanel.Add<TeamStatistics>(
            "shortName", Build.Label("ShortName", statisticsPanel.transform),
            "flag", Build.Ui("Flag", statisticsPanel.transform).AddComponent<Image>());
        foreach (var total in new[] { "totalChampionships", "total1stPlaces", "total2ndPlaces", "total3rdPlaces", "totalKicks", "totalGoals", "totalHits" })
        {
            Build.Set(statistics, total, Build.Label(char.ToUpper(total[0]) + total.Substring(1), statisticsPanel.transform));
        }
        Build.Button("Statistics", canvas, () => statisticsPanel.SetActive(true), () => statistics.DisplayStatisctics(TeamSelection.currentTeam));
        Build.Button("CloseStatistics", statisticsPanel.transform, () => statisticsPanel.SetActive(false));

        var championship = Build.Object("ChampionshipTable").Add<Championship>();
        var panel = championshipPanel.transform;
        // Stage 5 holds the standings: past the final no match is prepared or offered.
        void Prepare() { if (Championship.currentStage < 5) championship.PrepareToPlayersMatch(); }
        championship.afterMatch.AddListener(() => championship.StartChampionship(true));
        championship.afterMatch.AddListener(Prepare);
        championship.afterMatch.AddListener(() => championshipPanel.SetActive(true));
        Build.Button("StartOriginal", panel, () => championship.StartChampionship(true), Prepare);
        Build.Button("StartRandom", panel, () => championship.StartChampionship(false), Prepare);
        var playMatch = Build.Button("PlayMatch", panel, championship.StartMatch, teamSelection.ChangeFormForChampionship, loader.LoadGame).gameObject;
        Build.Button("RestartChampionship", panel, () => championship.Restart(true), Prepare);
        Build.Button("DeleteChampionship", panel, Championship.DeleteChampionship);
        var shareResult = Build.Button("ShareResult", panel, () => share.ShareChampionshipResult(" plays the championship!")).gameObject;
        // Both are offered once a championship is started or loaded.
        playMatch.SetActive(false);
        shareResult.SetActive(false);
        championship.onStageChanged.AddListener(() => { playMatch.SetActive(Championship.currentStage < 5); shareResult.SetActive(true); });
        Build.Button("CloseChampionship", panel, () => championshipPanel.SetActive(false));

        var shop = Build.Ui("Shop", canvas, false);
        Build.Button("OpenShop", canvas, () => shop.SetActive(true));
        Build.Button("CloseShop", shop.transform, () => shop.SetActive(false));
        foreach (var item in Resources.LoadAll<ShopItem>("IAP"))
        {
            var shopItem = item;
            Build.Label("Price " + item.id, shop.transform).gameObject.Add<ShopItemPrice>("item", item);
            Build.Button("Buy " + item.id, shop.transform,
                () => shopItem.Buy(success => Debug.Log("Purchase of " + shopItem.id + (success ? " succeeded" : " refused"))));
        }
        var restored = Build.Ui("Restored", shop.transform, false).transform;
        Build.Button("Restore", shop.transform).gameObject.Add<RestoreButton>("onRestored", restored.gameObject,
            "onSuccess", Build.Label("RestoreSucceeded", restored, "Purchases restored", false).gameObject,
            "onFail", Build.Label("RestoreFailed", restored, "Nothing to restore", false).gameObject);
    }

    private static void BuildLoading()
    {
        var canvas = Build.Ui("Canvas", null).transform;
        var bar = Build.Ui("ProgressBar", canvas).AddComponent<Image>();
        bar.fillAmount = 0f;
        Build.Ui("LoadingScreen", canvas).Add<LoadingScreen>("_progressBar", bar);
    }

    private static void BuildGame()
    {
        var manager = Build.Object("GameManager");
        var gameManager = manager.Add<GameManager>();
        var missionManager = manager.Add<MissionManager>("graterDifficultyChance", 10);
        manager.Add<WallCreator>("minDistanceToGoal", 12f, "distance", 9.15f, "walls", walls);
        var defenderCreator = manager.Add<DefenderCreator>();
        manager.Add<PlayerStatisticsCounter>();
        var loader = manager.Add<LevelLoader>();
        var restart = manager.Add<Restart>();
        var pause = manager.Add<Pause>();
        var ads = manager.Add<UnityAds>();
        var oneMoreChance = manager.Add<GiveOneMoreChance>();
        var share = manager.Add<ShareButton>();

        Build.Object("Field").Add<BoxCollider>("center", new Vector3(30, -0.05f, 0), "size", new Vector3(200, 0.1f, 200))
            .gameObject.layer = LayerMask.NameToLayer("Field");
        var goal = Build.Object("Goal").transform;
        Build.Object("Left 1/4", goal, new Vector3(0, 0, 1.83f));
        Build.Object("Right 1/4", goal, new Vector3(0, 0, -1.83f));
        Build.Object("OutTrigger").Add<BoxCollider>("isTrigger", true, "center", new Vector3(-1.5f, 3, 0), "size", new Vector3(2.6f, 6, 30))
            .gameObject.Add<OutTrigger>();
        Build.Object("GoalkeeperPlane").Add<BoxCollider>("isTrigger", true, "center", new Vector3(1, 2, 0), "size", new Vector3(0.1f, 4, 12))
            .gameObject.layer = LayerMask.NameToLayer("GoalkeeperPlane");
        BuildGoalkeeper();

        var holders = new[] { new Vector3(18, 0, 0), new Vector3(19, 0, 3), new Vector3(20, 0, -4), new Vector3(20, 0, 5),
            new Vector3(21, 0, 6), new Vector3(22, 0, -6), new Vector3(23, 0, 7), new Vector3(23, 0, -7) };
        var positions = Build.Object("Positions").transform;
        for (var i = 0; i < holders.Length; i++)
        {
            Build.Object("Position " + i, positions, holders[i]).Add<Difficulty>("value", i / 2);
        }
        var trainingPositions = Build.Object("TrainingPositions").transform;
        var trainingHolders = new[] { new Vector3(18, 0, 0), new Vector3(20, 0, -3), new Vector3(22, 0, 4) };
        for (var i = 0; i < trainingHolders.Length; i++)
        {
            Build.Object("Training position " + i, trainingPositions, trainingHolders[i]).Add<Difficulty>("value", i);
        }

        var striker = Build.Object("Striker", null, new Vector3(20, 0, 0));
        striker.tag = "Player";
        var footballer = Build.Object("Footballer", striker.transform, new Vector3(0, 0, -1));
        footballer.AddComponent<Animator>();
        footballer.AddComponent<ResetPosition>();
        var ballObject = Build.Object("Ball", striker.transform, new Vector3(0, 0.11f, 0));
        ballObject.tag = "Ball";
        ballObject.layer = LayerMask.NameToLayer("Ball");
        ballObject.Add<SphereCollider>("radius", 0.11f);
        var ball = ballObject.Add<Ball>();
        var cameraObject = Build.Object("Main Camera", striker.transform, new Vector3(0, 1.8f, -3.5f));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.localRotation = Quaternion.Euler(12, 0, 0);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animator>();
        cameraObject.Add<PlayerCamera>("_minFieldOfView", 30f, "_maxFieldOfView", 60f);
        var defender = Build.Object("Defender", striker.transform, new Vector3(0, 0, 1.2f), false);
        defender.AddComponent<Animator>();
        defender.Add<BoxCollider>("isTrigger", true, "center", new Vector3(0, 0.9f, 0), "size", new Vector3(0.6f, 1.8f, 0.4f));
        defender.Add<DefenderController>("_targetTransform", ball.transform, "_actionOnCollision", defender.Add<ActionOnCollision>());
        Build.Set(defenderCreator, "_defender", defender);

        var swipe = Build.Object("SwipeLine").Add<SwipeVisualizer>();
        var strikeController = striker.Add<StrikeController>("_canStrikeDebug", false, "strikeLength", 0.05f, "spinLength", 0.1f,
            "minForceMultiplier", 0.3f, "minSwipeSpeed", 0.5f, "maxSwipeSpeed", 3f, "ball", ball,
            "controllerLayer", (LayerMask)LayerMask.GetMask("Field"), "swipeVisualizer", swipe, "goal", goal,
            "verticalForce", 8.5f, "strikeForce", new Vector2(28, 3), "maxSpinForce", 8f,
            "anim", footballer.GetComponent<Animator>(), "strikeAnims", new[] { "RunUp", "RunUpLong" },
            "resetPos", footballer.GetComponent<ResetPosition>(), "lookAt", goal, "strikeDelay", 0.5f);

        var world = Build.Ui("WorldCanvas", null).transform;
        var goalMask = BuildGoalMask("GoalMask", world);
        for (var v = 0; v <= 4; v++)
        {
            var size = 1.6f - 0.2f * v;
            var scores = BuildGroup("Scores " + v, goalMask, v);
            BuildTarget(scores, size, new Vector2(0, -0.2f), "scores", 50);
            BuildTarget(scores, size, new Vector2(2.6f, 0.6f), "scores", 25);
            BuildTarget(BuildGroup("Bonus " + v, goalMask, v), size, new Vector2(0, -0.2f), "balls", 1);
            BuildTarget(BuildGroup("Time " + v, goalMask, v), size, new Vector2(0, -0.2f), "time", 5f);
        }
        var trainingMask = BuildGoalMask("TrainingGoalMask", world);
        BuildTarget(BuildGroup("Training 0", trainingMask, 0), 1.4f, new Vector2(0, -0.2f), "scores", 25);
        var exact = BuildGroup("Training 1", trainingMask, 1);
        BuildTarget(exact, 1.4f, new Vector2(0, -0.2f), "scores", 50);
        BuildTarget(exact, 1.4f, new Vector2(-2.6f, 0.6f), "scores", 25);
        var pair = BuildGroup("Training 2", trainingMask, 2);
        BuildTarget(pair, 1.4f, new Vector2(0, -0.2f), "scores", 25);
        BuildTarget(pair, 1.4f, new Vector2(2.6f, 0.6f), "scores", 25);

        var hud = Build.Ui("Canvas", null).transform;
        var preview = Build.Ui("MatchPreview", hud);
        var matchPreview = preview.AddComponent<MatchPreview>();
        var ballBoy = Build.Object("BallBoy", null, default(Vector3), false).Add<RandomPosition>(
            "points", new[] { Build.Object("Ball boy left", null, new Vector3(-2, 0, 8)).transform, Build.Object("Ball boy right", null, new Vector3(-2, 0, -8)).transform });
        Build.Button("KickOff", preview.transform, () => preview.SetActive(false), gameManager.StartRound, ballBoy.SetRandom);

        Build.Set(missionManager, "_defenderCreator", defenderCreator, "striker", strikeController,
            "scoresCounter", Build.Label("ScoresCounter", hud, "", false).gameObject,
            "ballsCounter", Build.Label("BallsCounter", hud, "", false).gameObject,
            "timeCounter", Build.Label("TimeCounter", hud, "", false).gameObject,
            "goalsCounter", Build.Label("GoalsCounter", hud, "", false).gameObject,
            "targetsCounter", Build.Label("TargetsCounter", hud, "", false).gameObject,
            "wellDone", Build.Label("WellDone", hud, "Well done!", false).gameObject,
            "targetsHolders", goalMask, "positionsHolder", positions,
            "trainingTargetsHolder", trainingMask, "trainingPositionsHolder", trainingPositions);
        missionManager.timeCounter.AddComponent<TimeCounter>();

        var crowd = Build.Object("Crowd");
        crowd.Add<Crowd>("_matchPreview", matchPreview, "_closeDistanceCrowd", Build.Object("CloseCrowd", crowd.transform),
            "_farDistanceCrowd", Build.Object("FarCrowd", crowd.transform), "_criticalFieldOfView", 45f);
        var photographer = Build.Object("Photographer", null, new Vector3(-3, 0, 0));
        photographer.AddComponent<Animator>();
        photographer.Add<Photographer>("minPause", 2f, "maxPause", 5f, "width", 10f);
        Build.Object("TvCamera", null, new Vector3(10, 8, 25)).Add<LookAtCenterOfPoints>("first", ball.transform, "second", goal);
        Build.Object("Flag", null, new Vector3(0, 0, 30)).Add<MoveFromTo>("target", Build.Object("FlagEnd", null, new Vector3(0, 0, 34)).transform);
        Build.Object("Sponsor", hud).Add<ScaleByScreenAspect>("originalAspect", 0.75f);
        var ambience = Build.Object("Ambience");
        ambience.Add<AudioScenario>("playOnAwake", true, "loopAfter", 20f, "delaysFromStart", new[] { 0f, 3f },
            "audioPlayers", new[] { Sound("Crowd noise", ambience.transform, 10f), Sound("Drums", ambience.transform, 2f) });
        var particles = Build.Object("Particles");
        particles.Add<ParticlesOnScore>("particles", new[] { Build.Object("Confetti", particles.transform, default(Vector3), false).AddComponent<ParticleSystem>() });
        Phrase("ScorePhrase", hud, Phrases.ShowTime.OnScore, "Goal!", "What a shot!", "Top corner!");
        Phrase("RoundPhrase", hud, Phrases.ShowTime.StartRound, "Your kick", "Take aim");
        Phrase("WelcomePhrase", hud, Phrases.ShowTime.OnceOnStartRound, "Kick off!");
        Build.Label("TimeBonus", hud).gameObject.AddComponent<TimeBonusText>();

        var pausePanel = Build.Ui("PausePanel", hud, false).transform;
        Build.Button("PauseButton", hud, pause.PauseOn, () => pausePanel.gameObject.SetActive(true));
        Build.Button("Resume", pausePanel, pause.PauseOff, () => pausePanel.gameObject.SetActive(false));
        Build.Button("RestartButton", pausePanel, pause.PauseOff, () => restart.RestartLevel());
        Build.Button("GiveUp", pausePanel, pause.PauseOff, missionManager.Lose, loader.LoadMenu);

        ResultPanel("WinPanel", hud, missionManager.onWinChampionship, loader);
        ResultPanel("LosePanel", hud, missionManager.onLoseChampionship, loader);
        ResultPanel("TrainingWinPanel", hud, missionManager.onWinTraining, loader);
        var trainingLose = ResultPanel("TrainingLosePanel", hud, missionManager.onLoseTraining, loader);
        Build.Button("TryAgain", trainingLose, () => restart.RestartLevel(1f));
        var gameOver = ResultPanel("GameOverPanel", hud, missionManager.onEndOfOtherGameMode, loader);
        var adFailed = Build.Label("AdFailed", gameOver, "No reward this time", false).gameObject;
        var watch = Build.Button("Watch", gameOver).gameObject.Add<WatchButton>("unityAds", ads,
            "infinityEnergy", Resources.LoadAll<ShopItem>("IAP")[0]);
        watch.GetComponent<Button>().onClick.AddListener(watch.Watch);
        watch.onSuccess.AddListener(oneMoreChance.Give);
        watch.onSuccess.AddListener(() => gameOver.gameObject.SetActive(false));
        watch.onFail.AddListener(() => adFailed.SetActive(true));
        Build.Button("ShareScores", gameOver, share.ShareBestScores);
    }

    private static void BuildGoalkeeper()
    {
        var keeper = Build.Object("Goalkeeper");
        keeper.Add<SphereCollider>("isTrigger", true);
        keeper.Add<ShowRadius>("radius", 9f);
        var controller = keeper.Add<GoalkeeperController>();
        var stateType = typeof(GoalkeeperController).GetNestedType("State", System.Reflection.BindingFlags.NonPublic);
        var states = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(stateType));
        foreach (var name in new[] { "MiddleBottom", "MiddleMiddle", "MiddleTop", "SideBottomShort", "SideBottomLong", "SideTop" })
        {
            var state = Activator.CreateInstance(stateType, true);
            Build.Set(state, "_trigger", name, "_stateType", Enum.Parse(stateType.DeclaringType.GetNestedType("StateType", System.Reflection.BindingFlags.NonPublic), name));
            states.Add(state);
        }
        Build.Set(controller, "_states", states);
    }

    private static Transform BuildGoalMask(string name, Transform parent)
    {
        var mask = Build.Ui(name, parent, false);
        mask.tag = "GoalMask";
        var rect = (RectTransform)mask.transform;
        rect.localPosition = new Vector3(0, 1.22f, 0);
        rect.localRotation = Quaternion.Euler(0, -90, 0);
        rect.sizeDelta = new Vector2(7.32f, 2.44f);
        mask.AddComponent<GoalMask>();
        return rect;
    }

    private static Transform BuildGroup(string name, Transform mask, int difficulty)
    {
        var group = Build.Ui(name, mask, false);
        group.Add<Difficulty>("value", difficulty);
        return group.transform;
    }

    private static void BuildTarget(Transform group, float size, Vector2 position, string reward, object amount)
    {
        var target = Build.Ui("Target " + reward + " " + amount, group);
        var rect = (RectTransform)target.transform;
        rect.anchoredPosition = position;
        rect.sizeDelta = new Vector2(size, size);
        target.AddComponent<Image>();
        target.AddComponent<Animator>();
        target.Add<Target>(reward, amount);
        foreach (var icon in new[] { "25", "50", "75", "100", "Ball", "Time" })
        {
            Build.Ui(icon, rect, false);
        }
        var label = Build.Label("Label", rect, reward == "time" ? "+" + amount + " sec" : "+" + amount + " " + reward);
        var labelRect = (RectTransform)label.transform;
        labelRect.anchorMin = new Vector2(-0.5f, 1f);
        labelRect.anchorMax = new Vector2(1.5f, 1.5f);
        label.gameObject.AddComponent<TargetText>();
    }

    private static AudioClipPlayer Sound(string clip, Transform parent, float length)
    {
        return Build.Object(clip, parent).Add<AudioClipPlayer>("clip", new AudioClip { name = clip, length = length });
    }

    private static void Phrase(string name, Transform parent, Phrases.ShowTime showTime, params string[] phrases)
    {
        var phrase = Build.Ui(name, parent);
        phrase.AddComponent<Animator>();
        phrase.Add<Phrases>("showTime", showTime, "randomPhrases", phrases, "text", Build.Label(name + "Text", phrase.transform));
    }

    private static Transform ResultPanel(string name, Transform parent, UnityEngine.Events.UnityEvent shownBy, LevelLoader loader)
    {
        var panel = Build.Ui(name, parent, false);
        shownBy.AddListener(() => panel.SetActive(true));
        Build.Button(name.Replace("Panel", "") + "Menu", panel.transform, loader.LoadMenu);
        return panel.transform;
    }
}
