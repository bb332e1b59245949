/// <summary>
/// Purchase reward outcome: a success flag, the new square total and the squares added.
/// </summary>
public class RewardResult
{
    public bool result;
    public int square;
    public int plusSquare;
}
