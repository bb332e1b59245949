/*
 * Runs the door-and-versus intro before a match. setMatchReadyStart flags a start, and the next
 * Update calls readyBegin. That slides four corner panels to the centre, then hides the main
 * canvas and creates the game prefab behind them. Once the doors are closed and play1 and play2
 * both report ready in the Photon room, Update fills the versus panels from GameScript and slides
 * the doors back out. openDoorFinish shows the versus animation, whose end calls vsFinish through
 * ReadyVsScript; it fades the shade, sets the room state to start and destroys this object.
 */
using DG.Tweening;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

public class ReadyScript : Photon.MonoBehaviour
{

    private GameScript gameScript;

    /// <summary>
    /// Canvas size, read in Start; half of each axis gives the corner offsets, so a 1080 by 1920
    /// canvas puts left_up at (-540, 960).
    /// </summary>
    public float width;
    public float higth;

    private Transform left_up;
    private Transform left_down;
    private Transform right_up;
    private Transform right_down;

    private Transform head;
    private Transform vs_blue;
    private Transform vs_red;
    private Transform vs;
    private Transform shade;
    /// <summary>
    /// Set when the close tween completes and cleared once the open tweens are launched, so Update
    /// opens the doors only once per close.
    /// </summary>
    private bool closeDoorFinish = false;
    /// <summary>
    /// Consumed by the next Update, which calls readyBegin and then clears it.
    /// </summary>
    private bool startPlay = false;

    public void setMatchReadyStart() { 
        this.startPlay = true;
    }
    // Use this for initialization
    public void Start()
    {

        width = GameMethod.UguiCanvas.GetComponent<RectTransform>().sizeDelta.x;
        higth = GameMethod.UguiCanvas.GetComponent<RectTransform>().sizeDelta.y;

        // Each corner panel starts hidden at its own screen corner, so readyBegin's move toward
        // the origin looks like doors closing.
        left_up = this.transform.Find("left_up");
        left_up.gameObject.SetActive(false);
        RectTransform left_up_rect = left_up.GetComponent<RectTransform>();
        left_up_rect.anchoredPosition3D = new Vector3(-width / 2, higth / 2, 0);

        left_down = this.transform.Find("left_down");
        left_down.gameObject.SetActive(false);
        RectTransform left_down_rect = left_down.GetComponent<RectTransform>();
        left_down_rect.anchoredPosition3D = new Vector3(-width / 2, -higth / 2, 0);

        right_up = this.transform.Find("right_up");
        right_up.gameObject.SetActive(false);
        RectTransform right_up_rect = right_up.GetComponent<RectTransform>();
        right_up_rect.anchoredPosition3D = new Vector3(width / 2, higth / 2, 0);

        right_down = this.transform.Find("right_down");
        right_down.gameObject.SetActive(false);
        RectTransform right_down_rect = right_down.GetComponent<RectTransform>();
        right_down_rect.anchoredPosition3D = new Vector3(width / 2, -higth / 2, 0);

        head = this.transform.Find("head");

        vs_blue = head.Find("vs_blue");
        vs_blue.gameObject.SetActive(false);
        vs_red = head.Find("vs_red");
        vs_red.gameObject.SetActive(false);

        vs = this.transform.Find("vs");
        vs.gameObject.SetActive(false);

        shade = this.transform.Find("shade");
        shade.gameObject.SetActive(false);
    }

    // Update is called once per frame
    public void Update()
    {
        // Both players must be ready and the doors closed; the room's ready flags are read every
        // frame until that holds.
        if (closeDoorFinish && PhotonNetwork.room.GetPlayReady("play1") && PhotonNetwork.room.GetPlayReady("play2"))
        {
            // gameScript is looked up here rather than in Start, after readyBegin has instantiated
            // the game prefab.
            gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();

            shade.gameObject.SetActive(true);

            // For the second player, the head group and both versus panels are turned 180 degrees.
            if (gameScript.playIndex == "play2")
            {
                head.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                vs_blue.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                vs_red.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            } 

            string play1IdStr = gameScript.play1HeadImage;
            // An empty image id keeps whatever sprite the panel already has.
            if (play1IdStr != string.Empty)
            {
                vs_blue.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + play1IdStr);
            }

            string play2IdStr = gameScript.play2HeadImage;
            if (play2IdStr != string.Empty)
            {
                vs_red.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + play2IdStr);
            }

            vs_blue.Find("name").GetChild(0).GetComponent<Text>().text = gameScript.play1Name;
            vs_red.Find("name").GetChild(0).GetComponent<Text>().text = gameScript.play2Name;

            vs_blue.Find("score").GetChild(0).GetComponent<Text>().text = gameScript.play1Score.ToString();
            vs_red.Find("score").GetChild(0).GetComponent<Text>().text = gameScript.play2Score.ToString();

            gameScript.setHeadImage();

            // Tweening back to the corners opens the doors. All four tweens last one second, and
            // only the last one's completion triggers openDoorFinish.
            left_up.DOLocalMove(new Vector3(-width / 2, higth / 2, 0), 1).SetEase(Ease.InOutQuart);
            left_down.DOLocalMove(new Vector3(-width / 2, -higth / 2, 0), 1).SetEase(Ease.InOutQuart);
            right_up.DOLocalMove(new Vector3(width / 2, higth / 2, 0), 1).SetEase(Ease.InOutQuart);
            right_down.DOLocalMove(new Vector3(width / 2, -higth / 2, 0), 1).SetEase(Ease.InOutQuart).OnComplete(openDoorFinish);


            closeDoorFinish = false;
        }
        if(startPlay){
            readyBegin();
            startPlay = false;
        }

    }

    public void readyBegin()
    {
        left_up.gameObject.SetActive(true);
        left_down.gameObject.SetActive(true);
        right_up.gameObject.SetActive(true);
        right_down.gameObject.SetActive(true);
        left_up.DOLocalMove(new Vector3(0, 0, 0), 1).SetEase(Ease.OutCubic);
        left_down.DOLocalMove(new Vector3(0, 0, 0), 1).SetEase(Ease.OutCubic);
        right_up.DOLocalMove(new Vector3(0, 0, 0), 1).SetEase(Ease.OutCubic);
        right_down.DOLocalMove(new Vector3(0, 0, 0), 1).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            // The main canvas is hidden and the game is created only after the doors have fully
            // closed.
            GameMethod.CanvasMain.gameObject.SetActive(false);

            closeDoorFinish = true;

            GameObject game = (GameObject)Instantiate(Resources.Load("Game/Prefab/Game"), GameMethod.UguiCanvas);
            // Sibling index 0 puts the game first among the canvas children, so it renders beneath
            // this intro.
            game.transform.SetSiblingIndex(0);
        });

        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_door_close, AudioManagerSingleton.AudioType.SFX, false, 1);
    }
    /**
     *  打开动画。。。
     * */
    private void openDoorFinish()
    {
        vs_blue.gameObject.SetActive(true);
        // Blue slides right and red slides left, each by one canvas width over half a second.
        vs_blue.DOLocalMoveX(vs_blue.localPosition.x + width, 0.5f).SetEase(Ease.Linear);
        vs_red.gameObject.SetActive(true);
        vs_red.DOLocalMoveX(vs_red.localPosition.x - width, 0.5f).SetEase(Ease.Linear);

        vs.gameObject.SetActive(true);
        Animator vsAnimator = vs.GetComponent<Animator>();
        vsAnimator.Play("vs-anim");

        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_vs, AudioManagerSingleton.AudioType.SFX, false, 1);
    }

    public void vsFinish()
    {
        vs_blue.Find("vs_head_blue").GetComponent<ParticleSystem>().Play();
        vs_blue.DOScale(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.InOutQuint);

        vs_red.Find("vs_head_red").GetComponent<ParticleSystem>().Play();
        vs_red.DOScale(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.InOutQuint);

        // readyFinish runs only after the shade has faded out over one second.
        shade.GetComponent<Image>().DOFade(0, 1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            readyFinish();
        });
    }


    public void readyFinish()
    {
        // Setting the state to start is what lets PackScript's Update begin packing pieces.
        gameScript.setGameState(EGameRoomState.start);
        Destroy(this.gameObject);
    }
}
