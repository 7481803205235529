/*
 * Shows "+N sec" on the attached Text and blanks it after duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TimeBonusText : MonoBehaviour
{
    private Text timeBonus;
    public float duration = 1.5f;

    private void Awake ()
    {
        timeBonus = GetComponent<Text>();
    }

    public void OnTimeBonus (float value)
    {
        timeBonus.text = "+" + value + " sec";
        // Cancelling the pending clear makes each new bonus stay visible for the full duration.
        CancelInvoke("Clear");
        Invoke("Clear", duration);
    }

    private void Clear ()
    {
        timeBonus.text = string.Empty;
    }
}
