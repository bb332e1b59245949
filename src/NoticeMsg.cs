/// <summary>
/// A notice made of a title and its body content text.
/// </summary>
public class NoticeMsg
{
    public string title;
    public string content;
}
