/// <summary>
/// Bare outcome that carries only a success flag.
/// </summary>
public class Result
{
    public bool result;
}
