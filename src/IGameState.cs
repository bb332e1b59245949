/// <summary>
/// 游戏状态接口
/// </summary>
public interface IGameState
{
    void Enter();

    void Exit();

    void FixedUpdate(float fixedDeltaTime);

    GameStateType GetStateType();

    void SetStateTo(GameStateType gsType);

    /// <summary>
    /// Returns Free to stay in this state. Any other value makes GameStateManager switch to it.
    /// </summary>
    GameStateType Update(float fDeltaTime);
}
