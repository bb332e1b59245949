/*
 * A state with no work on enter, exit or fixed update; Update just hands the state machine
 * whatever SetStateTo last stored.
 */
using UnityEngine;

public class GameOverState : IGameState
{
    private GameStateType stateTo;

    public GameOverState()
    {

    }

    public void Enter()
    {

    }

    public void Exit()
    {

    }

    public void FixedUpdate(float fixedDeltaTime)
    {

    }

    public GameStateType GetStateType()
    {
        return GameStateType.GameOver;
    }

    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }

    public GameStateType Update(float fDeltaTime)
    {
        return stateTo;
    }
}
