/*
 * Drives the game's flow as a state machine over one IGameState instance per GameStateType, all
 * built once in the constructor. Each Update asks the current state for its next state and, unless
 * that is Free, switches by calling Exit on the old state and Enter on the new one. Nothing runs
 * until EnterDefaultState or ChangeGameStateTo sets a first state.
 */
using System.Collections.Generic;

/// <summary>
/// 游戏状态机：每种状态一个实例，Update 返回的状态（Free 除外）成为当前状态
/// </summary>
public class GameStateManager : Singleton<GameStateManager>
{
    private Dictionary<GameStateType, IGameState> gameStates;
    private IGameState curState;

    public GameStateManager()
    {
        gameStates = new Dictionary<GameStateType, IGameState>();
        gameStates.Add(GameStateType.GameEnter, new GameEnterState());
        gameStates.Add(GameStateType.Login, new LoginState());
        gameStates.Add(GameStateType.EnterLobby, new EnterLobbyState());
        gameStates.Add(GameStateType.Lobby, new LobbyState());
        gameStates.Add(GameStateType.Fighting, new FightingState());
        gameStates.Add(GameStateType.GameOver, new GameOverState());
    }

    public void EnterDefaultState()
    {
        ChangeGameStateTo(GameStateType.GameEnter);
    }

    public void Update(float fDeltaTime)
    {
        if (curState != null)
        {
            GameStateType nextState = curState.Update(fDeltaTime);
            if (nextState != GameStateType.Free)
            {
                ChangeGameStateTo(nextState);
            }
        }
    }

    /// <summary>
    /// 先退出旧状态，再进入新状态
    /// </summary>
    public void ChangeGameStateTo(GameStateType gsType)
    {
        if (curState != null)
        {
            curState.Exit();
        }
        // A type with no entry, such as Free, throws KeyNotFoundException here after the old state
        // has already exited.
        curState = gameStates[gsType];
        curState.Enter();
    }

    public IGameState GetCurState()
    {
        return curState;
    }
}
