/*
 * Shows GameManager.Time to one decimal place, redrawing only when the onTimeChanged event fires
 * and the tenths value has changed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TimeCounter : MonoBehaviour
{
    private Text time;
    private int lastValue;

    private void Awake ()
    {
        time = GetComponent<Text>();
        GameManager.onTimeChanged.AddListener(OnTimeChanged);
    }

    public void OnTimeChanged ()
    {
        // Truncates rather than rounds: 12.37 becomes 123 and is shown as "12.3".
        int value = (int)(GameManager.Time * 10.0f);
        if (value != lastValue)
        {
            time.text = (value / 10) + "." + value % 10;
            lastValue = value;
        }
    }
}
