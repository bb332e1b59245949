/*
 * Shows a combo counter. addCombo adds to a running count and plays a tween that grows the counter
 * from nothing, holds it, and shrinks it away. The count is shown with one or two digit sprites
 * loaded from Resources. While the game state is start, Update counts the seconds since the last
 * addCombo and sets the count back to zero after more than 3 seconds, so only quick hits keep
 * adding up.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 方块combo脚本
/// </summary>
public class FangKuaiComboScript : MonoBehaviour
{
    private GameScript gameScript;

    private Transform num1GameObject; // 第一个物体
    private Image num1Image;

    private Transform num2GameObject; // 第二个物体
    private Image num2Image;

    private Transform comboGameObject; // 动画结束之前，数字隐藏

    /// <summary>
    /// Seconds since the last addCombo; only Update advances it.
    /// </summary>
    private float time = 0; // 计算两次播放的时间
    private int comboCount; // 连击次数
    private bool needPlay; // 是否需要播放

    private List<Sprite> numList = new List<Sprite>();
    // Use this for initialization
    void Start()
    {
        // GameScript
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        // 获取数字物体
        num1GameObject = transform.Find("Num1");
        num1GameObject.gameObject.SetActive(false);
        num1Image = num1GameObject.GetComponent<Image>();
        // 获取数字物体
        num2GameObject = transform.Find("Num2");
        num2GameObject.gameObject.SetActive(false);
        num2Image = num2GameObject.GetComponent<Image>();
        // Combo
        comboGameObject = transform.Find("Combo");
        comboGameObject.gameObject.SetActive(false);
        // 生成数字精灵
        for (int i = 0; i <= 9; i++)
        {
            // Loading in order 0 to 9 makes numList[d] the sprite for digit d.
            Sprite sprite = (Sprite)Resources.Load("Game/game_img/combo/" + i, typeof(Sprite));
            numList.Add(sprite);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (gameScript.getGameState() == EGameRoomState.start && !needPlay)
        {
            time += Time.deltaTime;
            //超过3秒 归0
            if (time > 3)
            {
                time = 0;
                comboCount = 0;
            }
        }
    }

    /// <summary>
    /// 增加comdo
    /// </summary>
    public void addCombo(int count)
    {
        // Example: adding 4 and then 7 within 3 seconds gives 11, shown as the digits 1 and 1.
        comboCount += count;
        needPlay = true;
        time = 0;
        play(comboCount);
    }

    /// <summary>
    /// 播放combo
    /// </summary>
    /// <param name="comboCount"></param>
    public void play(int comboCount)
    {
        // Starting at scale zero lets each play grow the counter in from nothing.
        transform.localScale = new Vector3(0, 0, 0);
        // For 12 the chars are '1' and '2', so Num1 shows 1 and Num2 shows 2; for 100 or more only
        // the first two digits are shown.
        if (comboCount >= 10)
        {
            char[] c = comboCount.ToString().ToCharArray();
            num1Image.sprite = numList[int.Parse(c[0].ToString())];
            num2Image.sprite = numList[int.Parse(c[1].ToString())];
            num1GameObject.gameObject.SetActive(true);
            num2GameObject.gameObject.SetActive(true);
        }
        else
        {
            // Single digits use only Num2, with Num1 hidden.
            num2Image.sprite = numList[comboCount];
            num1GameObject.gameObject.SetActive(false);
            num2GameObject.gameObject.SetActive(true);
        }
        comboGameObject.gameObject.SetActive(true);
        // The tween lasts 1.5 seconds: 0.5 to grow, 0.5 to hold and 0.5 to shrink.
        Sequence s = DOTween.Sequence();
        //执行动画
        s.Append(transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.InOutBack));
        s.AppendInterval(0.5f);
        s.Append(transform.DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutBack));
        // needPlay is cleared as soon as the tween starts, so Update's timer runs again while the
        // counter is still animating.
        needPlay = false;
    }
}
