using UnityEngine.Events;

/// <summary>
/// Raised when the player's energy changes, so what depends on it is refreshed.
/// </summary>
public static class Energy
{
    public static UnityEvent onValueChanged = new UnityEvent();
}
