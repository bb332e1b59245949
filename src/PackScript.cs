/*
 * Shows the next piece for one player's slot. Each frame, if the room has started and GameScript
 * flags that a piece is needed, it takes a stored piece, clears the flag and asks GameScript to
 * pack it. play restarts the pack animation, plays a sound for the local player, and swaps the
 * previous effect object for one chosen by object and color type. packFinish enables clicking and
 * starts the countdown on its first call only.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PackScript : Photon.MonoBehaviour
{
    /// <summary>
    /// Compared with gameScript.playIndex to tell whether this slot is the local player's, and used
    /// as the prefix of pooled block effect names.
    /// </summary>
    public string playIndex;
    private GameScript gameScript;
    private Animator animator;

    private Transform positionParent;
    /// <summary>
    /// Set by packFinish so that click enabling and the countdown start happen just once.
    /// </summary>
    public bool firstPack = false;
    public bool runUpdate;

    private Transform packObject;

    // Use this for initialization
    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        positionParent = this.transform;
        animator = this.transform.GetComponent<Animator>();

    }

    // Update is called once per frame
    public void Update()
    {
        if (runUpdate)
        {
            if (gameScript.getGameState() == EGameRoomState.start)
            {
                if (gameScript.getIsNeedFillFangKuai())
                {
                    FangKuaiInfo fangkuaiInfo = gameScript.GetOneStoreFangKuai();

                    if (fangkuaiInfo != null)
                    {
                        // Clearing the flag before packing stops later frames from taking another
                        // stored piece until GameScript sets it again.
                        gameScript.setIsNeedFillFangKuai(false);
                        gameScript.packFangkuai(fangkuaiInfo.ObjectType, fangkuaiInfo.ColorType);
                    }
                }
            }
        }
    }

    public void play(int objectType, int colorType)
    {
        // Restarts the pack clip from time zero on layer 0, even when it is already playing.
        animator.Play("pack", 0, 0);
        float volume = 0;
        if (playIndex == gameScript.playIndex)
        {
            volume = 0.1f;
        }
        if (playIndex == gameScript.playIndex)
        {
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_pack, AudioManagerSingleton.AudioType.SFX, false, volume);
        }

        // The previous effect is passed to GameScript.destoryEffet before setMaterial replaces the
        // reference.
        if (packObject != null)
        {
            gameScript.destoryEffet(packObject);
        }
        setMaterial(objectType, colorType);

        // Block effects (type 1) have an animator on their first child, and its clip is restarted
        // so each new block animates from the start.
        if (objectType == 1)
        {
                Animator animator = packObject.GetChild(0).GetComponent<Animator>();
                if (animator != null)
                {
                    animator.Play("Take 001", 0, 0);
                }
        }
    }

    public void packFinish()
    {
        if (!firstPack)
        {
            gameScript.setIsCanClick(true);
            gameScript.countDownStart();
            firstPack = true;
        }
        
    }

    /// <summary>
    /// Type 1 takes a per-player pooled block effect: for playIndex play1 and color 2 the name is
    /// play1_fangkuai_yellow. Type 2 plays a common ball effect, and type 3 takes the pooled zhadan
    /// effect. Any other type leaves packObject as it was.
    /// </summary>
    public void setMaterial(int objectType, int colorType)
    {
        if (objectType == 1)
        {
            packObject = gameScript.getObjectFromPool(playIndex + "_" + getFangKuaiEffectName(colorType), positionParent);
        }
        else if (objectType == 2)
        {
            packObject = gameScript.playCommonEffet(getQiuEffectName(colorType), positionParent, true);
        }
        else if (objectType == 3)
        {
            packObject = gameScript.getObjectFromPool(ECommonEffectName.zhadan.ToString(), positionParent);
        }
    }

    /// <summary>
    /// Colors 1, 2 and 3 map to red, yellow and blue; every other value, including 0 and negatives,
    /// falls back to green.
    /// </summary>
    private string getFangKuaiEffectName(int colorType)
    {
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
        else {
            effectName = ECommonEffectName.fangkuai_green;
        }

        return effectName.ToString();
    }

    /// <summary>
    /// Uses the same color mapping as getFangKuaiEffectName, but builds qiu effect names.
    /// </summary>
    private string getQiuEffectName(int colorType)
    {
        ECommonEffectName effectName;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.qiu_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.qiu_yellow;
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.qiu_blue;
        }
        else
        {
            effectName = ECommonEffectName.qiu_green;
        }

        return effectName.ToString();
    }
}
