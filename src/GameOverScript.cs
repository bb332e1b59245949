/*
 * Shows the end-of-match overlay. doGameOver marks the room and game as ended, then plays a KO
 * animation. When the KO child reports that the animation is done, koFinish shows a win or lose
 * panel through a chain of DOTween tweens and adds or removes liansheng stars. canLeave stays
 * false until the star animation ends, and leaveGame waits for it; leaveRoomAndGame exits without
 * that check.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverScript : Photon.MonoBehaviour
{
    private GameScript gameScript;
    private Transform win;
    private Transform lose;
    private Animator koAnimator;
    private Transform shade;
    private Transform ko;
    private Transform liansheng;
    private bool canLeave;
    private bool isWin;
    private Transform showResultPanel;

    /// <summary>
    /// Caches the child panels, then hides the overlay until doGameOver activates it.
    /// </summary>
    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        win = transform.Find("win");
        lose = transform.Find("lose");
        shade = transform.Find("shade");
        ko = transform.Find("ko");
        liansheng = transform.Find("liansheng");
        koAnimator = ko.GetComponent<Animator>();
        this.gameObject.SetActive(false);
    }

    public void doGameOver(bool isWin)
    {
        // Only a win reports the room name through gameOverInfo.
        PhotonNetwork.room.SetGameOver();
        gameScript.setGameState(EGameRoomState.end);
        this.gameObject.SetActive(true);
        shade.gameObject.SetActive(true);
        win.gameObject.SetActive(false);
        lose.gameObject.SetActive(false);
        ko.gameObject.SetActive(true);
        canLeave = false;
        if (isWin)
        {
            this.isWin = true;
            Singleton<HttpHelper>.Instance.gameOverInfo(PhotonNetwork.room.Name, null);
        }else
        {
            this.isWin = false;
        }
        koAnimator.Play("ko-anim");
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_ko, AudioManagerSingleton.AudioType.SFX, false, 1);
    }

    /// <summary>
    /// Called from GameOverKoScript when the KO animation finishes; it uses the isWin stored by
    /// doGameOver.
    /// </summary>
    public void koFinish()
    {
        if (isWin)
        {
            showResultPanel = win;
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_win, AudioManagerSingleton.AudioType.SFX, false, 1);
        }
        else
        {
            showResultPanel = lose;
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_lose, AudioManagerSingleton.AudioType.SFX, false, 1);
        }
        // Each panel part starts hidden, at zero scale or transparent, so the tweens below can
        // reveal it.
        Transform bg = showResultPanel.Find("bg");
        bg.localScale = new Vector3(0, 0, 0);
        Transform result = showResultPanel.Find("result");
        result.localScale = new Vector3(0, 0, 0);
        Transform score = showResultPanel.Find("score");
        score.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Transform hint = showResultPanel.Find("hint");
        hint.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        hint.gameObject.SetActive(false);
        Transform effet = showResultPanel.Find("effet");
        effet.localScale = new Vector3(0, 0, 0);
        showResultPanel.gameObject.SetActive(true);
        int lianshengCount = 0;
        if (gameScript.playIndex == "play1")
        {
            lianshengCount = gameScript.play1LianSheng;
        }else
        {
            lianshengCount = gameScript.play2LianSheng;
        }
        if (isWin)
        {
            // A win on a count of 3 restarts the display from zero stars, so the new star goes at
            // child 0.
            if(lianshengCount == 3)
            {
                lianshengCount = 0;
            }
        }
        
        if(lianshengCount > 0)
        {
            // Already-earned stars are set to full scale, and the whole row grows in from zero.
            liansheng.localScale = new Vector3(0, 0, 0);
            for (int i = 0; i < lianshengCount; i++)
            {
                liansheng.GetChild(i).localScale = new Vector3(1, 1, 1);
            }
            liansheng.gameObject.SetActive(true);
            liansheng.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.InBack);
        }
        // Order of reveal: background, then result, then score fade, hint pulse and star change,
        // while the rotating effect starts after the background.
        bg.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.InOutBack).OnComplete(() => {
            result.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.InOutBack).OnComplete(() => {
                score.GetComponent<Image>().DOFade(1, 0.4f);
                hint.gameObject.SetActive(true);
                hint.GetComponent<Image>().DOFade(0.7f, 1).SetEase(Ease.Linear).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
                if (isWin)
                {
                    liansheng.gameObject.SetActive(true);
                    if(lianshengCount < 3)
                    {
                        // The star at index lianshengCount is the new one, for example count 1
                        // grows child 1 and plays the second star sound; leaving is allowed once
                        // it has grown.
                        liansheng.GetChild(lianshengCount).DOScale(new Vector3(1, 1, 1), 0.6f).SetEase(Ease.InBack).OnComplete(() => {
                            canLeave = true;
                        });
                        if(lianshengCount == 0)
                        {
                            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_add_xingxing_1, AudioManagerSingleton.AudioType.SFX, false, 1);
                        }else if (lianshengCount == 1)
                        {
                            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_add_xingxing_2, AudioManagerSingleton.AudioType.SFX, false, 1);
                        }
                        else if (lianshengCount == 2)
                        {
                            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_add_xingxing_3, AudioManagerSingleton.AudioType.SFX, false, 1);
                        }
                    }
                }else
                {
                    if(lianshengCount > 0)
                    {
                        // On a loss every shown star is removed from the highest index down, for
                        // example count 2 shrinks child 1 then child 0.
                        subtractXingXing(lianshengCount - 1);
                    }else
                    {
                        canLeave = true;
                    }
                }
                
            });
            effet.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.InOutBack).OnComplete(() => {
                // Spins one full turn every 5 seconds, looping without end.
                effet.DORotate(new Vector3(0, 0, 360), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetAutoKill(false).SetLoops(-1, LoopType.Incremental);
            });
        });
        
    }

    /// <summary>
    /// Recursive: each finished shrink starts the next lower child, and only child 0 finishing sets
    /// canLeave.
    /// </summary>
    public void subtractXingXing(int childIndex)
    {
        liansheng.GetChild(childIndex).DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InBack).OnComplete(() => {
            if(childIndex > 0)
            {
                subtractXingXing(childIndex - 1);
            }else
            {
                canLeave = true;
            }
        });
    }

    /// <summary>
    /// Ignored until the result animation has set canLeave; it then leaves the room, destroys the
    /// game canvas and returns to the lobby.
    /// </summary>
    public void leaveGame()
    {
        if (canLeave)
        {
            PhotonNetwork.LeaveRoom(true);
            this.gameObject.SetActive(false);
            Destroy(GameMethod.CanvasGame.gameObject);
            Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.EnterLobby);
            GameMethod.CanvasMain.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Exits at once without waiting for canLeave, setting the game state to end first.
    /// </summary>
    public void leaveRoomAndGame()
    {
        gameScript.setGameState(EGameRoomState.end);
        Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.EnterLobby);
        PhotonNetwork.LeaveRoom(true);
        Destroy(GameMethod.CanvasGame.gameObject);
        GameMethod.CanvasMain.gameObject.SetActive(true);
    }

}
