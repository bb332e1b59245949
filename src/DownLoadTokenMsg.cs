/// <summary>
/// Holds one download token string, carried as a plain message object.
/// </summary>
public class DownLoadTokenMsg
{
    public string download_token;
}
