/// <summary>
/// Nickname change outcome: a success flag, the resulting nickname and a message text.
/// </summary>
public class NickNameResult
{
    public bool result;
    public string nickName;
    public string msg;
}
