using System;
using UnityEngine;

/// <summary>
/// Shown before the first round: MissionManager places the striker, targets and wall so the kick
/// can be looked at. The scene's kick-off button hides it, which raises OnPreviewDisabled.
/// </summary>
public class MatchPreview : MonoBehaviour
{
    public static event Action OnPreviewDisabled;

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
    }

    private void Start()
    {
        MissionManager.PositionPreview();
    }

    private void OnDisable()
    {
        if (OnPreviewDisabled != null)
        {
            OnPreviewDisabled();
        }
    }
}
