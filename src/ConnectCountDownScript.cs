/*
 * While the game is paused, this keeps reconnecting to Photon, asks once per wait to rejoin the
 * room named by GameScript, and drains a progress image. When the image is empty it hides itself
 * and ends the game, passing true only when the wait was for "other". startWait shows it and
 * re-arms the rejoin attempt, clearScript refills the image and hides it, and Start hides it at
 * load. While the object is inactive FixedUpdate does not run, so all of this happens only between
 * startWait and the hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConnectCountDownScript : MonoBehaviour
{
    private GameScript gameScript;
    // 图片
    private Image imageProcess;
    // 是否显示等待
    private bool isShowWait;
    // 重新进入房间结果
    private bool againJoinResult = false;
    // 等待用户
    private string waitPlayer = string.Empty;
    // Use this for initialization
    public void Start()
    {
        // 脚本
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        //图片
        imageProcess = transform.Find("Process").GetComponent<Image>();
        // 关闭
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on the fixed timestep, so the drain below depends on steps, not frames.
    /// </summary>
    public void FixedUpdate()
    {
        if (gameScript.getGameState() == EGameRoomState.pause)
        {
            if (!PhotonNetwork.connected)
            {
                // 重新连接
                PhotonNetwork.Reconnect();
            }
            else if (!againJoinResult && PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
            {
                // 再次进入游戏
                againJoinResult = PhotonNetwork.ReJoinRoom(gameScript.roomName);
            }
            if (imageProcess.fillAmount > 0f)
            {
                // A full bar empties after 2250 / 3 = 750 fixed steps, which is 15 seconds at 50
                // steps per second.
                imageProcess.fillAmount -= (3.0f / 2250.0f);
            }
            else
            {
                // Hiding first stops further FixedUpdate calls, so gameOver runs once for each
                // emptied bar.
                gameObject.SetActive(false);
                if (waitPlayer == "other")
                {
                    gameScript.gameOver(true);
                }
                else
                {
                    gameScript.gameOver(false);
                }
            }
        }
        else if (gameScript.getGameState() == EGameRoomState.start)
        {
            // 游戏开始 自身隐藏
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 开始等待
    /// </summary>
    /// <param name="waitPlayer">等待用户</param>
    public void startWait(string waitPlayer)
    {
        this.waitPlayer = waitPlayer;
        gameObject.SetActive(true);
        // The fill is not reset here; clearScript is what sets it back to 1.
        againJoinResult = false;
        isShowWait = false;
    }

    /// <summary>
    /// 清除脚本
    /// </summary>
    public void clearScript()
    {
        isShowWait = false;
        imageProcess.fillAmount = 1f;
        waitPlayer = string.Empty;
        gameObject.SetActive(false);
    }
}
