/// <summary>
/// 游戏状态类型。Free 表示停留在当前状态；它排在第一位，所以是枚举的默认值（GameOverState 就返回这个默认值）。
/// </summary>
public enum GameStateType
{
    Free,
    GameEnter,
    Login,
    EnterLobby,
    Lobby,
    Fighting,
    GameOver
}
