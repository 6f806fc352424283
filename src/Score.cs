/// <summary>
/// A leaderboard entry: the score and who made it.
/// </summary>
public class Score
{
    public long score;
    public string playerId;
    public string alias;
}
