/*
 * Keeps the score, goals, remaining balls and timer of a shooting round behind static properties
 * backed by the one scene instance, and announces each change through static UnityEvents. A round
 * runs StartRound, then Strike; after strikeTime, EndStrike costs a ball unless a Score call
 * cleared Missed, and it schedules the next StartRound after nextRoundDelay. EndGame cancels both
 * pending calls. Best scores are stored per game mode in PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    public static GameMode gameMode;

    /// <summary>
    /// Set in Awake; every static property dereferences it, so none may be used before this
    /// component has awoken.
    /// </summary>
    private static GameManager instance;
    
    public static UnityEvent startRound = new UnityEvent();
    public static UnityEvent beginStrike = new UnityEvent();
    public static UnityEvent endStrike = new UnityEvent();
    public static UnityEvent endGame = new UnityEvent();
    public static UnityEvent onGoal = new UnityEvent();
    public static UnityEvent onScore = new UnityEvent();
    public static UnityEvent onBallsCountChanged = new UnityEvent();
    public static UnityEvent onTimeChanged = new UnityEvent();
    public static UnityEvent onTimeBonus = new UnityEvent();
    
    private int balls;
    private int goals;
    private int scores;
    private bool missed;
    private float time;

    public float strikeTime = 3f;
    public float nextRoundDelay = 0.5f;
    public int maxBallsCount = 5;

    public static int Balls {
        get => instance.balls;
        set {
            // Capped at maxBallsCount with no lower bound; with a cap of 5, setting 7 stores 5.
            instance.balls = Mathf.Min(value, instance.maxBallsCount);
            onBallsCountChanged.Invoke(); 
        }
    }
    
    public static int Goals {
        get => instance.goals;
        private set {
            instance.goals = value;
            onGoal.Invoke(); 
        }
    }
    
    public static int Scores {
        get => instance.scores;
        private set {
            instance.scores = value;
            // BestScores is updated before onScore fires, so listeners already see the new best.
            if (value > BestScores)
            {
                BestScores = value;
            }
            onScore.Invoke(); 
        }
    }
    
    private static string GetBestScoresKey(GameMode gameMode)
    {
        // The key is the enum name plus Best, so GameMode.Championship gives ChampionshipBest; an
        // absent key reads as 0.
        return gameMode + "Best";
    }

    public static int BestScores {
        get => PlayerPrefs.GetInt(GetBestScoresKey(gameMode));
        private set => PlayerPrefs.SetInt(GetBestScoresKey(gameMode), value);
    }

    public static int GetBestScores(GameMode gameMode) {
        return PlayerPrefs.GetInt(GetBestScoresKey(gameMode));
    }

    public static bool Missed {
        get => instance.missed;
        set => instance.missed = value;
    }
    
    public static float Time {
        get => instance.time;
        set {
            if (value <= 0)
            {
                instance.time = 0;
            }
            else
            {
                instance.time = value;
            }

            onTimeChanged.Invoke();
        }
    }

    private void Awake()
    {
        instance = this;
        
        // The second listener removes StartTimer once the first round has run it, so the timer
        // coroutine starts only once per scene.
        startRound.AddListener(StartTimer);
        startRound.AddListener(() =>
        {
            startRound.RemoveListener(StartTimer);
        });
    }
    
    public void StartRound()
    {
        // A round counts as missed until Score clears the flag.
        Missed = true;
        startRound.Invoke();
    }

    public static void Strike()
    { 
        beginStrike.Invoke();
        // Called by method name, so renaming EndStrike or StartRound silently breaks these
        // scheduled calls.
        instance.Invoke("EndStrike", instance.strikeTime);
    }

    public static void Goal()
    {
        Goals ++;
    }

    public static void Score(int scores)
    {
        Missed = false;
        Scores += scores;
    }

    private void EndStrike()
    {
        // The next round is scheduled before the ball is taken, so stopping play needs EndGame to
        // cancel it.
        Invoke("StartRound", nextRoundDelay);
        
        if (Missed)
        {
            Balls --;
        }
        
        endStrike.Invoke();
    }
    
    public static void EndGame()
    {
        instance.CancelInvoke("StartRound");
        instance.CancelInvoke("EndStrike");
        endGame.Invoke();
    }

    private void StartTimer()
    {
        StartCoroutine("Timer");
    }

    private IEnumerator Timer()
    {
        while (Time >= 0)
        {
            Time -= UnityEngine.Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// The events are static and outlive the scene, so every listener, including those added by
    /// other components, is dropped here.
    /// </summary>
    private void OnDestroy()
    {
        startRound.RemoveAllListeners();
        beginStrike.RemoveAllListeners();
        endStrike.RemoveAllListeners();
        endGame.RemoveAllListeners();
        onGoal.RemoveAllListeners();
        onScore.RemoveAllListeners();
        onBallsCountChanged.RemoveAllListeners();
        onTimeChanged.RemoveAllListeners();
        onTimeBonus.RemoveAllListeners();
    }
}
