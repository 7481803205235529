/// <summary>
/// The mode chosen in the menu and read by the game scene.
/// </summary>
public enum GameMode
{
    Championship,
    TimeTrial,
    OneMiss,
    Balls,
    Training
}
