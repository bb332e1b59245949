/*
 * Plays the clock animation that comes before a block appears. FangKuaiNormalScript takes this
 * object from the pool and calls startPlay with the block's data and itself. startPlay hides two
 * child effects and restarts the "clock" clip, and clockStart shows the children again.
 * clockFinish must come after startPlay, because it uses the script and GameScript stored there.
 * It has the block shown, returns this object to GameScript and, for the local player only, passes
 * the block id, object type and color to setCancleBingDong.
 */
using UnityEngine;

public class FangKuaiClockScript : MonoBehaviour
{
    private GameScript gameScript;
    // 动画控制器
    private Animator animator;
    // 对象类型
    private int objectType;
    // 颜色类型
    private int colorType;
    // 方块缓存id
    private string fangkuaiIndexStr;
    // play1 or play2
    private string playIndex;
    // 方块脚本
    private FangKuaiNormalScript fangKuaiNormalScript;
    /// <summary>
    /// 开始播放
    /// </summary>
    public void startPlay(string playIndex, string fangkuaiIndexStr, int objectType, int colorType, FangKuaiNormalScript fangKuaiNormalScript)
    {
        this.playIndex = playIndex;
        this.objectType = objectType;
        this.colorType = colorType;
        this.fangkuaiIndexStr = fangkuaiIndexStr;
        this.fangKuaiNormalScript = fangKuaiNormalScript;

        // The null animator acts as a first-use check, so a reused pooled clock skips these
        // lookups.
        if (animator == null)
        {
            animator = transform.GetComponent<Animator>();
            gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        }
        // 隐藏上面两个物体
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        // Layer 0 at normalized time 0 restarts the clip from the start even if this object is
        // reused mid-animation.
        animator.Play("clock", 0, 0f);
    }

    /// <summary>
    /// 显示特效
    /// </summary>
    public void clockStart()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// 传送门完成
    /// </summary>
    public void clockFinish()
    {
        // 生成方块动作结束
        fangKuaiNormalScript.chuanSongFinish();
        // 销毁自身
        gameScript.destoryEffet(transform);
        // 是自己操作的执行 否则其他玩家执行
        if (playIndex == gameScript.playIndex)
        {
            gameScript.setCancleBingDong(fangkuaiIndexStr, objectType, colorType);
        }
    }

    /// <summary>
    /// 获取传送门特效
    /// </summary>
    /// <param name="colorType"></param>
    /// <returns></returns>
    private ECommonEffectName getClockEffectName(int colorType)
    {
        // Colors 1, 2 and 3 give red, yellow and blue; any other value, 0 included, gives green.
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
        return effectName;
    }


}
