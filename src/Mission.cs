/*
 * Holds one mission's win and loss limits and, once started, becomes the static current mission
 * that is wired to GameManager events. StartMission detaches the previous current mission's
 * handlers and copies its ball and time limits into GameManager. It then subscribes CheckMission
 * to the end of each strike, adding goal and target handlers only when those limits are set.
 * CheckMission raises onMissionComplete when any positive goal is met, otherwise onMissionFailed
 * once a positive ball or time limit runs out.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mission configuration which include completing conditions
/// </summary>
public class Mission : MonoBehaviour
{
    /// <summary>
    /// A zero in scores, balls, time, goals or targets means that limit plays no part in
    /// CheckMission. Difficulty is matched against MissionManager.difficulty in Championship mode.
    /// </summary>
    public int difficulty;
    public bool scoresEqualsOnly;
    public int scores;
    public int balls;
    public int time;
    public int goals;
    public int targets;
    public static Mission current;

    /// <summary>
    /// Counts onScore events since StartMission and is compared with targets.
    /// </summary>
    private int currentTargetsCount;
    [HideInInspector]
    public UnityEvent onMissionComplete = new UnityEvent();
    [HideInInspector]
    public UnityEvent onMissionFailed = new UnityEvent();

    public static UnityEvent onMissionStarted = new UnityEvent();

    /// <summary>
    /// Set this mission for config levels from MissionManager
    /// </summary>
    public void StartMission()
    {
        // The old mission's GameManager handlers are removed before this one becomes current, so
        // the old and new missions never check results side by side. The complete and failed
        // listeners cleared here belong to this instance.
        if (current != null)
        {
            currentTargetsCount = 0;
            GameManager.endStrike.RemoveListener(current.CheckMission);
            GameManager.onGoal.RemoveListener(current.OnGoal);
            GameManager.onScore.RemoveListener(current.HitTarget);
            onMissionComplete.RemoveAllListeners();
            onMissionFailed.RemoveAllListeners();
        }
        current = this;
        currentTargetsCount = 0;

        GameManager.Balls = balls;
        GameManager.Time = time;

        GameManager.endStrike.AddListener(CheckMission);

        if (goals > 0)
        {
            GameManager.onGoal.AddListener(OnGoal);
        }

        if (targets > 0)
        {
            GameManager.onScore.AddListener(HitTarget);
        }

        onMissionStarted.Invoke();
    }

    public void CheckMission()
    {
        // Win is checked before loss, so a strike that meets a goal while using the last ball
        // completes the mission. For example, goals 3 with GameManager.Goals at 3 completes it.
        if (scores > 0 && scores <= GameManager.Scores ||
            goals > 0 && goals <= GameManager.Goals ||
            targets > 0 && targets <= currentTargetsCount) //если выполнены требования для выигрыша миссии
        {
            onMissionComplete.Invoke();
        }
        else if (balls > 0 && GameManager.Balls <= 0 ||
                  time > 0 && GameManager.Time <= 0)
        {
            onMissionFailed.Invoke();
        }
    }

    private void HitTarget()
    {
        currentTargetsCount++;
    }

    private void OnGoal()
    {
        GameManager.Missed = false;
    }
}
