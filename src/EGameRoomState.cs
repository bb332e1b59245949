/// <summary>
/// 房间内游戏状态
/// </summary>
public enum EGameRoomState
{
    empty,
    start,
    pause,
    end
}
