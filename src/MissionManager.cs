/*
 * Builds each round's mission, shooting position and target set from the game mode and difficulty,
 * and turns mission results into championship, training or other-mode outcomes. Awake loads
 * Mission prefabs from Resources, gathers the Difficulty components under the position and target
 * holders, and subscribes StartMission and then SetPositionAndTargets to GameManager.startRound.
 * StartMission picks or creates a Mission, starts it, shows the matching UI counters and wires its
 * result events. SetPositionAndTargets then splits the difficulty between the shooting spot and
 * the targets. Both of them read Mission.current, so the subscription order in Awake matters.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// This component control mission created and start battle
/// </summary>
public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Static, so they outlive this component. Awake reads gameMode once, and SetPositionAndTargets
    /// may raise difficulty by one per call, up to a maximum of 4.
    /// </summary>
    public static GameMode gameMode;
    public static int difficulty;
    public static int trainingIndex;
    public int timeInTimeTrialMode = 60;
    public int ballsInBallsMode = 5;
    [SerializeField] private DefenderCreator _defenderCreator = default;

    /// <summary>
    /// A percentage: Random.Range(0, 100) yields 0 to 99, so 30 raises difficulty on 30 of 100
    /// outcomes, 0 never does and 100 always does.
    /// </summary>
    [Range(0, 100)]
    public int graterDifficultyChance;
    
    public GameObject scoresCounter;
    public GameObject ballsCounter;
    public GameObject timeCounter;
    public GameObject goalsCounter;
    public GameObject targetsCounter;
    public GameObject wellDone;

    public Transform targetsHolders;
    public Transform positionsHolder;
    public Transform trainingTargetsHolder;
    public Transform trainingPositionsHolder;
    public StrikeController striker;

    public UnityEvent onWinChampionship;
    public UnityEvent onLoseChampionship;
    public UnityEvent onWinTraining;
    public UnityEvent onLoseTraining;
    public UnityEvent onEndOfOtherGameMode;

    /// <summary>
    /// Set by each Awake and used by the static PositionPreview, so it refers to the most recently
    /// awakened manager.
    /// </summary>
    private static MissionManager instance;
    private Mission[] missions;
    private Difficulty[] targetsHoldersDifficulty;
    private Difficulty[] positionsDifficulty;

    private void Awake()
    {
        instance = this;
        // Added before SetPositionAndTargets so that Mission.current exists when targets are
        // chosen.
        GameManager.startRound.AddListener(StartMission);
        if (gameMode == GameMode.Training)
        {
            // StartMission removes itself after its first real round, so in Training every game
            // end subscribes it again for the next game.
            GameManager.endGame.AddListener(() => { GameManager.startRound.AddListener(StartMission); });
        }
        GameManager.startRound.AddListener(SetPositionAndTargets);
        GameManager.gameMode = gameMode;

        //всегда, когда заходим в сцену - загружаем заново все префабы с требованиями для завершения уровня (Missions)
        missions = GetMissions();
        // Training uses the training holders; only the holder set in use is activated as a parent,
        // and SetTargets later toggles its children.
        if(gameMode == GameMode.Training)
        {
            targetsHoldersDifficulty = GetDifficulty(trainingTargetsHolder);
            positionsDifficulty = GetDifficulty(trainingPositionsHolder);
            trainingTargetsHolder.gameObject.SetActive(true);
        }
        else
        {
            targetsHoldersDifficulty = GetDifficulty(targetsHolders);
            positionsDifficulty = GetDifficulty(positionsHolder);
            targetsHolders.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs the same setup with preview true, which skips the startRound unsubscriptions and does
    /// not attach the mission result handlers.
    /// </summary>
    public static void PositionPreview()
    {
        instance.StartMission(true);
        instance.SetPositionAndTargets(true);
    }

    private void StartMission()
    {
        StartMission(false);
    }

    private void SetPositionAndTargets()
    {
        SetPositionAndTargets(false);
    }

    private void SetDefender()
    {
        if (!_defenderCreator) return;
        _defenderCreator.CreateDefender();
    }

    /// <summary>
    /// Set a new battle
    /// </summary>
    private void StartMission(bool preview)
    {
        // Championship needs at least one mission at the current difficulty, since the random
        // index below is taken from this list. The other modes use their own sources: Training
        // uses the mission at trainingIndex, and the other modes build a Mission on a new
        // GameObject.
        var missionsInDifficulty = new List<Mission>();
        if (gameMode == GameMode.Championship)
        {
            foreach (var mission in missions)
            {
                if (mission.difficulty == difficulty)
                {
                    missionsInDifficulty.Add(mission);
                }
            }
        }
        else if(gameMode == GameMode.Training) // или для режима Training мы берём значение trainingIndex
        {
            missionsInDifficulty.Add(missions[trainingIndex]);
        }
        else
        {
            // Only one limit is set on the new mission, so TimeTrial, Balls and OneMiss have no
            // win condition. CheckMission can only report failure, which leads to
            // onEndOfOtherGameMode.
            var newMission = new GameObject("Mission").AddComponent<Mission>();
            if (gameMode == GameMode.TimeTrial)
            {
                newMission.time = timeInTimeTrialMode;
            }
            if (gameMode == GameMode.Balls)
            {
                newMission.balls = ballsInBallsMode;
            }
            if (gameMode == GameMode.OneMiss)
            {
                newMission.balls = 1;
            }
            missionsInDifficulty.Add(newMission);
        }
        // Random.Range with ints excludes its upper bound, so every candidate can be chosen and no
        // index falls past the end.
        missionsInDifficulty[Random.Range(0, missionsInDifficulty.Count)].StartMission();//включаем случайный префаб в missionsInDifficulty
        SetUpUI();
        if (!preview)
        {
            // After the first real round the mission stays the same for later rounds, because this
            // handler is no longer called.
            GameManager.startRound.RemoveListener(StartMission);
            Mission.current.onMissionComplete.AddListener(OnMissionComplete);
            Mission.current.onMissionFailed.AddListener(OnMissionFailed);
        }

        // The Unity bool conversion also skips creation when the DefenderCreator is unassigned or
        // destroyed.
        SetDefender();
    }

    private void SetPositionAndTargets(bool preview)
    {
        // The split uses the value from before the random raise, so a raise only affects the next
        // call. For example, difficulty 3 gives a position difficulty of 0 to 2, and the targets
        // get the remaining 3 to 1; difficulty 0 gives 0 to both.
        int tmpDifficulty = difficulty;
        if (difficulty < 4)
        {
            difficulty += Random.Range(0, 100) < graterDifficultyChance ? 1 : 0;
        }
        int positionDifficulty = Random.Range(0, tmpDifficulty);
        int targetsDifficulty = tmpDifficulty - positionDifficulty;

        SetPosition(positionDifficulty);
        SetTargets(targetsDifficulty);

        if(gameMode == GameMode.Training) //на сцене запуска тренировок размещается болван
        {
            WallCreator.Create(Mission.current.difficulty, false);
        }
        
        // For target missions, the first real round fixes the split. Later rounds rebuild the wall
        // and the targets from the same captured positionDifficulty and targetsDifficulty instead
        // of moving the player.
        if(!preview && Mission.current.targets > 0)
        {
            GameManager.startRound.RemoveListener(SetPositionAndTargets);
            GameManager.startRound.AddListener(() => { WallCreator.Create(positionDifficulty, false); });
            GameManager.startRound.AddListener(() => 
                {
                    SetTargets(targetsDifficulty);
                    WallCreator.Create(Mission.current.difficulty, false); 
                });
        }
    }

    /// <summary>
    /// Change player position randomly
    /// </summary>
    private void SetPosition(int difficulty)
    {
        // The parameter hides the static difficulty field, so Championship filters by the split
        // value. Other non-Training modes accept every position, and an empty list makes the
        // random index fail.
        var positionsDifficultyComplexity = new List<Difficulty>();
        if (gameMode == GameMode.Training)
        {
            positionsDifficultyComplexity.Add(positionsDifficulty[trainingIndex]);
        }
        else
        {
            foreach (var pos in positionsDifficulty) //определяет, из какого положения футболиста будет удар
            {
                if (gameMode != GameMode.Championship || 
                    pos.value == difficulty)
                {
                    positionsDifficultyComplexity.Add(pos);
                }
            }
        }

        var position = positionsDifficultyComplexity[Random.Range(0, positionsDifficultyComplexity.Count)].transform;
        striker.SetPosition(position);
        WallCreator.Create(difficulty, true);
    }

    /// <summary>
    /// Change target holder randomly
    /// </summary>
    private void SetTargets(int difficulty)
    {
        var targets = new List<Transform>();
        if (gameMode == GameMode.Training)
        {
            // The chosen training holder is recorded before all holders are hidden, then shown
            // again at the end of the method.
            targets.Add(targetsHoldersDifficulty[trainingIndex].transform);
            foreach (var target in targetsHoldersDifficulty)
            {
                target.gameObject.SetActive(false);
            }
        }
        else
        {
            // Each holder is hidden first, so only the one picked at the end stays visible.
            foreach (var target in targetsHoldersDifficulty)
            {
                if (target.gameObject.activeSelf)
                {
                    target.gameObject.SetActive(false);
                }
                if (gameMode != GameMode.Championship ||
                    target.value == difficulty)
                {
                    var t = target.transform;

                    bool containsScores = false;
                    bool containsBalls = false;
                    bool containsTime = false;
                    // Every child of a candidate holder needs a Target component. Score targets
                    // only count in Championship, so outside it the score check passes only when
                    // the mission has no score limit.
                    foreach (Transform child in t)
                    {
                        Target childTarget = child.GetComponent<Target>();
                        if (childTarget.scores > 0 && gameMode == GameMode.Championship)
                        {
                            containsScores = true;
                        }
                        if (childTarget.balls > 0)
                        {
                            containsBalls = true;
                        }
                        if (childTarget.time > 0)
                        {
                            containsTime = true;
                        }
                    }
                    // A holder fits when its score targets match the mission's score limit and it
                    // adds no ball or time targets the mission lacks. Its child count must also
                    // equal a positive targets limit.
                    if ((containsScores == (Mission.current.scores > 0)) && (!containsBalls || Mission.current.balls > 0) && (!containsTime || Mission.current.time > 0))
                    {
                        if (Mission.current.targets == 0 || t.childCount == Mission.current.targets)
                        {
                            targets.Add(t);
                        }
                    }
                    else if (t.childCount == Mission.current.targets)
                    {
                        targets.Add(t);
                    }
                }
            }
        }
        // With no candidate, every holder stays hidden.
        if(targets.Count > 0)
        {
            targets[Random.Range(0, targets.Count)].gameObject.SetActive(true);
        }
    }

    private void OnMissionComplete()
    {
        // EndGame runs before the mode-specific outcome events are raised.
        GameManager.EndGame();
        if (gameMode == GameMode.Championship)
        {
            Championship.lastPlayersMatch = MatchResult.Win;
            onWinChampionship.Invoke();
        }
        else if (gameMode == GameMode.Training)
        {
            // Records the training index as completed before the win event is raised.
            PrefsManager.MissionComplete(trainingIndex);
            onWinTraining.Invoke();
        }
    }

    private void OnMissionFailed()
    {
        GameManager.EndGame();
        if (gameMode == GameMode.Championship)
        {
            Championship.lastPlayersMatch = MatchResult.Lose;
            onLoseChampionship.Invoke();
        }
        else if (gameMode == GameMode.Training)
        {
            onLoseTraining.Invoke();
        }
        else
        {
            onEndOfOtherGameMode.Invoke();
        }
    }

    /// <summary>
    /// Only records a Championship loss; no event is raised and the game is not ended.
    /// </summary>
    public void Lose()
    {
        if (gameMode == GameMode.Championship)
            Championship.lastPlayersMatch = MatchResult.Lose;
    }

    private void SetUpUI()
    {
        var m = Mission.current;
        // Counters are only ever turned on here, never off. The scores counter always shows
        // outside Championship and Training.
        if (m.scores > 0 || gameMode != GameMode.Championship && gameMode != GameMode.Training)
        {
            scoresCounter.SetActive(true);
        }
        if (m.balls > 0)
        {
            ballsCounter.SetActive(true);
        }
        if (m.goals > 0)
        {
            goalsCounter.SetActive(true);
        }
        if (m.targets > 0)
        {
            targetsCounter.SetActive(true);
        }
        if (m.time > 0)
        {
            timeCounter.SetActive(true);
        }
    }

    private Mission[] GetMissions()
    {
        // Training prefab names are parsed as slot indices. A name that does not parse leaves its
        // slot null, and an index at or beyond the prefab count throws. Other modes keep the order
        // returned by LoadAll.
        var path = gameMode == GameMode.Training ? "Training" : "Missions"; //если тренировка - из папки Training загружаем префабы, нет - из папки Missions
        var prefabs = Resources.LoadAll<GameObject>(path);
        var missions = new Mission[prefabs.Length];
        for (var i = 0; i < missions.Length; i++) //все префабы
        {
            var mission = prefabs[i].GetComponent<Mission>();
            if(gameMode == GameMode.Training && int.TryParse(prefabs[i].name, out int missionIndex))
            {
                missions[missionIndex] = mission; //если режим Training массив состоит из префабов, с именами = номерам 0, 1, 2... в соответствии с массивом [trainingTargetsHolder.childCount] в Unity Editor
            }
            else if(gameMode != GameMode.Training)
            {
                missions[i] = mission;
            }
        }
        return missions; //возвращаем массив - префабов, по-разному сгруппированных
    }

    private Difficulty[] GetDifficulty(Transform parent)
    {
        // One slot for each direct child; a slot is null where that child has no Difficulty
        // component.
        Difficulty[] result = new Difficulty[parent.childCount]; //парент = один из четырёх объектов дерева scene'ы с массивами префабов
        for (int i = 0; i < result.Length; i++) //возвращает массив с компонентами Difficulty с каждого префаба (у которого есть этот компонент) из parent
        {
            result[i] = parent.GetChild(i).GetComponent<Difficulty>();
        }
        return result;
    }
}
