/// <summary>
/// 登录状态：用设备号登录，MainScript.LoginResponse 收到回复后进入大厅
/// </summary>
public class LoginState : IGameState
{
    private GameStateType stateTo;

    public LoginState()
    {

    }

    public void Enter()
    {
        // Resets to Free on each entry, so a target left from an earlier visit does not switch
        // states at once.
        this.SetStateTo(GameStateType.Free);
        MainScript.Instance.Login();
    }

    public void Exit()
    {

    }

    public void FixedUpdate(float fixedDeltaTime)
    {

    }

    public GameStateType GetStateType()
    {
        return GameStateType.Login;
    }

    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }

    /// <summary>
    /// Stays Free until something calls SetStateTo.
    /// </summary>
    public GameStateType Update(float fDeltaTime)
    {
        return stateTo;
    }
}
