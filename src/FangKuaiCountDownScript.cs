/*
 * Shows one player's turn timer as an image fill. It only changes while the game state is start.
 * startCountDown fills the bar and drains it at 0.25 per second, taking 4 seconds. When the bar
 * reaches zero, isCountDownFinish is set for other code to read. endCountDown stops the drain, and
 * the bar then refills at 2 per second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FangKuaiCountDownScript : MonoBehaviour
{

    public string playIndex;
    private GameScript gameScript;
    private Image imageProcess; // 进度
    private bool startStatus; // 开始状态
    public bool isCountDownFinish; // 倒计时是否结束
    // Use this for initialization
    public void Start()
    {
        // 脚本
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        // 进度
        imageProcess = transform.GetComponent<Image>();
    }

    // Update is called once per frame
    public void Update()
    {
        if (gameScript.getGameState() == EGameRoomState.start)
        {
            if (startStatus)
            {
                // 不是结束的时候
                if(!isCountDownFinish){
                    if (imageProcess.fillAmount > 0f)
                    {
                        // Image.fillAmount clamps to 0..1, so the bar lands exactly on 0 and the
                        // flag is set on the next frame.
                        imageProcess.fillAmount -= 0.25f * Time.deltaTime;
                    }
                    else
                    {
                         isCountDownFinish = true;
                    }
                }
            }
            else
            {
                if (imageProcess.fillAmount < 1)
                {
                    // From empty the bar refills in 0.5 seconds.
                    imageProcess.fillAmount += 2f * Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    public void startCountDown() {
        imageProcess.fillAmount = 1;
        startStatus = true;
        isCountDownFinish = false;
    }

    /// <summary>
    /// 结束倒计时
    /// </summary>
    public void endCountDown(){
        startStatus = false;
        // Clearing the flag here stops a finished countdown from still reading as finished after
        // it is ended.
        isCountDownFinish = false;
    }
}
