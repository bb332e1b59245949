/*
 * Controls one block slot and its effects. Start splits the object name into a player index and a
 * block id. It also picks a head to aim at: head2 for play1 blocks, head1 for others. setInfo must
 * run before PlayerAttack, because object type and color pick every effect name. PlayerAttack
 * plays a portal effect, takes a clock from the pool and hands it this script. When the clock
 * calls back chuanSongFinish, the block model is shown. showBaoZha plays the ending for the object
 * type: a block explodes, with a tail that flies to the head or a bottom explosion; a ball bursts;
 * or a bomb shows a pop-up hint.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
/// <summary>
/// 方块总脚本 颜色类型 需单独处理
/// </summary>
public class FangKuaiNormalScript : Photon.MonoBehaviour
{
    private GameScript gameScript;
    // 父物体
    private Transform positionParent;
    // 用户编号
    private string playIndex;
    // 方块id
    private string fangkuaiIndexStr;
    // 颜色类型
    private int colorType;
    // 对象类型
    private int objectType;
    // 方块物体
    private Transform fangKuaiGameObject;
    // 钟表物体
    private Transform clock;

    // 头像
    private Transform head;
    // 动画控制器
    private Animator animator;

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="animatorIndex"></param>
    public void play(int animatorIndex) {
        // The Animator sits on the model's first child, and clips are named "Take 00" plus the
        // index, so 2 plays "Take 002", as showFangKuai does.
        if (fangKuaiGameObject != null) {
            animator = fangKuaiGameObject.GetChild(0).GetComponent<Animator>();
            if (animator != null) {
                animator.Play("Take 00" + animatorIndex, 0,0);
            }
        }
    }
	/// <summary>
	/// Object type 1 is a block, 2 a ball and 3 a bomb, as branched on in showBaoZha; color 1 to 4
	/// picks the effect variant.
	/// </summary>
	public void setInfo(int objectType,int colorType){
		this.objectType = objectType;
		this.colorType = colorType;
	}

    // Use this for initialization
    public void Start()
    {
        // 游戏脚本
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();

        // 父物体
        positionParent = transform;

        // The name must contain '-': "play1-5" gives playIndex "play1" and id "5"; a name without
        // it throws at indexs[1].
        string[] indexs = name.Split('-');
        playIndex = indexs[0];
        fangkuaiIndexStr = indexs[1];

        if (playIndex == "play1")
        {
            head = gameScript.head2.Find("head");
        }
        else
        {
            head = gameScript.head1.Find("head");
        }
    }


    /// <summary>
    /// 玩家开始动作
    /// </summary>
    /// <param name="isPlaySound"></param>
    public void PlayerAttack(bool isPlaySound)
    {
        // 开始动作 获取人物的特效
        Transform playerEffect;
        // Enum values concatenate by name, so a play1 block plays the effect
        // "play2_chuansongmen_red" and other blocks play "play1_chuansongmen_blue".
        if (playIndex == "play1")
        {
            playerEffect = gameScript.playCommonEffet("play2_" + ECommonEffectName.chuansongmen_red, positionParent, true);
        }
        else
        {
            playerEffect = gameScript.playCommonEffet("play1_" + ECommonEffectName.chuansongmen_blue, positionParent, true);
        }
        // Only the local player's own blocks make a sound, and only when the caller asks for one.
        if (isPlaySound && playIndex == gameScript.playIndex)
        {
            if (playIndex == "play1")
            {
                // 播放生成方块音效
                gameScript.gameAudioManager.PlaySound("play2", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
            else
            {
                // 播放生成方块音效
                gameScript.gameAudioManager.PlaySound("play1", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
        }
        // 播放传送门动画
        clock = gameScript.getObjectFromPool(playIndex + "_" + getClockEffectName(colorType), positionParent);
        // The clock keeps this script and calls chuanSongFinish from clockFinish, which is how the
        // block model appears.
        clock.GetComponent<FangKuaiClockScript>().startPlay(playIndex, fangkuaiIndexStr, objectType, colorType, this);
    }

    /// <summary>
    /// 传送门动作结束
    /// </summary>
    public void chuanSongFinish()
    {
        // The clock is recycling itself, so the reference is dropped to keep a later bottom
        // explosion from returning it to the pool a second time.
        clock = null;
        showFangKuai();
    }

    /// <summary>
    /// 显示方块特效
    /// </summary>
    /// <param name="type">1.头部爆炸 2.底部爆炸</param>
    public void showBaoZha(int type)
    {
        // 播放生成爆炸动作
        if (objectType == 1)
        {
			
			// For blocks the explosion plays first, then the model is returned to the pool and
			// cleared so nothing reuses it.
			gameScript.playCommonEffet(playIndex+"_"+getFangKuaiBaoZhaEffectName(colorType), positionParent, true);
			// 销毁方块
			if (fangKuaiGameObject != null) {
				gameScript.destoryEffet(fangKuaiGameObject);
				fangKuaiGameObject = null;
			}
            // 是否头部爆炸的脱尾
            if (type == 1)
            {
                // The tail starts at the slot and reaches the head in 0.8 seconds, easing in
                // sharply at the end.
                Transform tuoweiEffet = gameScript.playCommonEffet(playIndex + "_" + getTuoWeiEffectName(colorType), positionParent, true);
                // 获取脱尾的特效
                tuoweiEffet.DOMove(head.position, 0.8f).SetEase(Ease.InQuint).OnComplete(() =>
                {
                    // 销毁脱尾特效
                    gameScript.destoryEffet(tuoweiEffet);
                    // 头部抖动
                    if (playIndex == gameScript.playIndex)
                    {
                        // The hit sound is louder for the local player's own blocks (0.2) than for
                        // the other side's (0.1).
                        gameScript.gameAudioManager.PlaySound(playIndex, GameAudioManager.AudioClipName.attack_head, GameAudioManager.AudioType.SFX, false, 0.2f);
                    }
                    else {
                        gameScript.gameAudioManager.PlaySound(playIndex, GameAudioManager.AudioClipName.attack_head, GameAudioManager.AudioType.SFX, false, 0.1f);
                    }
                    gameScript.playCommonEffet(playIndex + "_" + ECommonEffectName.acttck_head, head.transform, true);
                    // After the 0.1 second shake the head is put back at local zero, so repeated
                    // hits never leave it off center.
                    head.DOShakePosition(0.1f, 5f, 2, 50f, true).OnComplete(() =>
                    {
                        head.localPosition = Vector3.zero;
                    });
                });
            }
            else
            {
                // 销毁方块
                if (fangKuaiGameObject != null)
                {
                    gameScript.destoryEffet(fangKuaiGameObject);
                    fangKuaiGameObject = null;
                }
                // 销毁时钟
                if (clock != null)
                {
                    // A bottom explosion can come before the clock finishes; the clock still in
                    // progress is returned to the pool here.
                    gameScript.destoryEffet(clock);
                    clock = null;
                }
                // 底部方块播放
                gameScript.playCommonEffet(playIndex + "_" + getFangKuaiBaoZhaEffectName(colorType), positionParent, true);
            }
        }
        else if (objectType == 2)
        {
            // Ball explosions have no player prefix, so both sides share one effect per color.
            gameScript.playCommonEffet(getQiuBaoZhaoEffectName(colorType), positionParent, true);
            if (playIndex == gameScript.playIndex)
            {
                // The local player hears the burst at 0.6 volume and the other side's at 0.3.
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_qiu_bao, AudioManagerSingleton.AudioType.SFX, false, 0.6f);
            }
            else
            {
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_qiu_bao, AudioManagerSingleton.AudioType.SFX, false, 0.3f);
            }
        }
        else if (objectType == 3)
        {
            // 获取提示的物体
            Transform zhadanHint = gameScript.getObjectFromPool(ECommonEffectName.zhadan_hint.ToString(), positionParent).GetChild(0);
            // 缩放大小设为0
            zhadanHint.localScale = Vector3.zero;
            Image zhadanHintImage = zhadanHint.GetComponent<Image>();
            // Alpha is set back to 1 because the previous use of this pooled hint faded it to 0.
            zhadanHintImage.color = new Color(255 / 255f, 255 / 255f, 255 / 255f, 1);
            // 开始动作
            Sequence sequence = DOTween.Sequence();
            // The hint runs 1.1 seconds: 0.3 to grow, 0.4 to hold, 0.4 to fade, then the pooled
            // root is returned.
            sequence.Append(zhadanHint.DOScale(new Vector3(0.008f, 0.008f, 0.008f), 0.3f).SetEase(Ease.OutCubic));
            sequence.AppendInterval(0.4f);
            sequence.Append(zhadanHintImage.DOFade(0, 0.4f).SetEase(Ease.Linear));
            sequence.AppendCallback(() =>
            {
                // 销毁物体
                gameScript.destoryEffet(zhadanHint.parent);
            });
            // 播放生成爆炸动作
            gameScript.playCommonEffet(ECommonEffectName.zhadan_baozha.ToString(), positionParent, true);
            // The local player hears the bomb at 0.6 volume and the other side's at 0.3.
            if (playIndex == gameScript.playIndex)
            {
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_zhadan_bao, AudioManagerSingleton.AudioType.SFX, false, 0.6f);
            }
            else
            {
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_zhadan_bao, AudioManagerSingleton.AudioType.SFX, false, 0.3f);
            }
        }
    }

    /// <summary>
    /// 显示方块
    /// </summary>
    public void showFangKuai()
    {
        // 获取方块效果
        fangKuaiGameObject = gameScript.getObjectFromPool(playIndex + "_" + getFangKuaiEffectName(colorType), positionParent);
		// 动画控制器
		Animator ani = fangKuaiGameObject.GetChild(0).GetComponent<Animator>();
		if (ani != null) {
			// Restarts clip "Take 002" at time 0 on the reused model.
			ani.Play("Take 002", 0,0);
		}
    }

    /// <summary>
    /// 获取脱尾特效
    /// </summary>
    /// <param name="colorType"></param>
    /// <returns></returns>
    private string getTuoWeiEffectName(int colorType)
    {
        // Colors 1, 2 and 3 give red, yellow and blue; anything else gives green. For example, 3
        // gives "acttck_tuowei_blue".
        ECommonEffectName effectName;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.acttck_tuowei_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.acttck_tuowei_yellow;
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.acttck_tuowei_blue;
        }
        else
        {
            effectName = ECommonEffectName.acttck_tuowei_green;
        }
        return effectName.ToString();
    }

    /// <summary>
    /// 获取传送门特效
    /// </summary>
    /// <param name="colorType"></param>
    /// <returns></returns>
    private string getClockEffectName(int colorType)
    {
        // Same color order; the name gets the player prefix before the pool lookup, for example
        // "play1_clock_red".
        ECommonEffectName effectName;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.clock_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.clock_yellow;
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.clock_blue;
        }
        else
        {
            effectName = ECommonEffectName.clock_green;
        }
        return effectName.ToString();
    }

    /// <summary>
    /// 获取球爆炸
    /// </summary>
    /// <param name="colorType"></param>
    /// <returns></returns>
    private string getQiuBaoZhaoEffectName(int colorType)
    {
        // Same color order; these names are used without a player prefix.
        ECommonEffectName effectName;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.qiu_baozha_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.qiu_baozha_yellow;
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.qiu_baozha_blue;
        }
        else
        {
            effectName = ECommonEffectName.qiu_baozha_green;
        }
        return effectName.ToString();
    }

    /// <summary>
    /// 获取方块特效
    /// </summary>
    /// <param name="colorType"></param>
    /// <returns></returns>
    private string getFangKuaiEffectName(int colorType)
    {
        // Same color order; for example, colorType 2 with play2 gives "play2_fangkuai_yellow".
        ECommonEffectName effectName;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.fangkuai_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.fangkuai_yellow;
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.fangkuai_blue;
        }
        else
        {
            effectName = ECommonEffectName.fangkuai_green;
        }
        return effectName.ToString();
    }

    /// <summary>
    /// 获取方块爆炸
    /// </summary>
    /// <param name="colorType"></param>
    /// <returns></returns>
    private string getFangKuaiBaoZhaEffectName(int colorType)
    {
        // Same color order, used by both the head and bottom explosions of blocks.
        ECommonEffectName effectName;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.fangkuai_baozha_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.fangkuai_baozha_yellow;
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.fangkuai_baozha_blue;
        }
        else
        {
            effectName = ECommonEffectName.fangkuai_baozha_green;
        }
        return effectName.ToString();
    }
}
