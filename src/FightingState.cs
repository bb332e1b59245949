/*
 * Marks a match as started when entered: it closes the Photon room, saves its name under the
 * PlayerPrefs key photonRoomKey and reports the start over HTTP. It then stops the lobby music and
 * launches the Ready prefab, and Update always returns Free.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightingState:IGameState
{
    private GameStateType stateTo;

    public FightingState()
    {

    }

    public void Enter()
    {
        // Assumes a current room exists; closing it stops further players from joining it.
        PhotonNetwork.room.IsOpen = false;
        PlayerPrefs.SetString("photonRoomKey", PhotonNetwork.room.Name);
        MatchFinish();

        AudioManagerSingleton.instance.StopSound(MainScript.mainBackgRoundSoundId);
        GameObject ready = Object.Instantiate((GameObject)Resources.Load("Game/Prefab/Ready"), GameMethod.UguiCanvas);
        ready.GetComponent<ReadyScript>().setMatchReadyStart();

        this.SetStateTo(GameStateType.Free);
    }

    public void Exit()
    {

    }

    public void FixedUpdate(float fixedDeltaTime)
    {

    }

    public GameStateType GetStateType()
    {
        return GameStateType.Fighting;
    }

    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }

    public GameStateType Update(float fDeltaTime)
    {
        return stateTo;
    }


    public void MatchFinish()
    {
        Singleton<HttpHelper>.Instance.gameBeginInfo(PhotonNetwork.room.Name, null);

    }

}
