/// <summary>
/// The result of a championship match, seen from the first team.
/// </summary>
public enum MatchResult
{
    None,
    Win,
    Lose,
    Draw
}
