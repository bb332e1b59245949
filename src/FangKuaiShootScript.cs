/*
 * Runs one player's block-shooting animator during a match: each frame it either fires a stored
 * block into an empty slot or drops attack blocks into empty slots, then checks for game over. A
 * shot is started when the game holds a clicked slot index or this player's countdown has
 * finished. The slot and the block's types are recorded, and the shot is passed back through
 * GameScript. play then starts a clip whose injected events call shootStart and shootFinish to
 * show effects and sound. shootStatus blocks a new shot until shootFinish or a failed attempt
 * clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Placed on an object with an Animator; Start must run before Update or play, because it caches
/// the GameScript and the Animator and rewrites the clip events.
/// </summary>
public class FangKuaiShootScript : MonoBehaviour
{
    /// <summary>
    /// Update does nothing unless this is true.
    /// </summary>
    public bool runUpdate;
    /// <summary>
    /// Matched against GameScript.playIndex, "play1" or another value; it picks the skin, effect
    /// pool name, volume, and whether shootFinish finishes the turn.
    /// </summary>
    public String playIndex;
    private GameScript gameScript;
    private Animator animator;
    private Transform positionParent;
    private int objectType;
    private int colorType;
    private String indexStr;
    /// <summary>
    /// True from the moment a shot is taken until shootFinish for the local player, or until the
    /// attempt fails.
    /// </summary>
    private bool shootStatus;
    /// <summary>
    /// Effect currently attached for the block in flight; setMaterial and shootFinish release it
    /// through destoryEffet.
    /// </summary>
    private Transform shootGameObject;

    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        positionParent = transform;
        animator = transform.GetComponent<Animator>();

        // Every clip in the controller has its events cleared and then gets exactly two:
        // shootStart at time 0 and shootFinish at 0.9 seconds, so any animation played by play
        // calls back into this script.
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
            AnimationEvent shootStart = new AnimationEvent();
            shootStart.functionName = "shootStart";
            shootStart.time = 0;

            AnimationEvent shootFinish = new AnimationEvent();
            shootFinish.functionName = "shootFinish";
            shootFinish.time = 0.9f;

            animator.runtimeAnimatorController.animationClips[i].events = null;
            animator.runtimeAnimatorController.animationClips[i].AddEvent(shootStart);
            animator.runtimeAnimatorController.animationClips[i].AddEvent(shootFinish);
        }
        animator.Rebind();
    }

    public void Update()
    {
        if (runUpdate && gameScript.getGameState() == EGameRoomState.start)
        {
            bool isShooting = false;
            if (!shootStatus)
            {
                // A clicked slot takes priority over an expired countdown.
                if (gameScript.getShootIndex() != null || gameScript.getIsCountDownFinish(playIndex))
                {
                    isShooting = true;
                    shootStatus = true;
                    List<String> positionEmptyIndexList = gameScript.getPositionEmptyIndexList();
                    if (gameScript.getShootIndex() != null)
                    {
                        indexStr = gameScript.getShootIndex();
                        // A clicked slot that is no longer empty is refused: clicking is
                        // re-enabled, the request is dropped, and returning skips the attack and
                        // game-over checks for this frame.
                        if (!positionEmptyIndexList.Contains(indexStr))
                        {
                            gameScript.setIsCanClick(true);
                            gameScript.setShootIndex(null);
                            shootStatus = false;
                            return;
                        }
                    }
                    else if (gameScript.getIsCountDownFinish(playIndex) && positionEmptyIndexList.Count > 0)
                    {
                        // Random.Range with int arguments excludes the maximum, so this picks any
                        // valid list position; with 4 empty slots it returns 0 to 3.
                        int random = UnityEngine.Random.Range(0, positionEmptyIndexList.Count);
                        indexStr = positionEmptyIndexList[random];
                    }
                    // If the store is empty, or the countdown ended with no empty slot, nothing is
                    // shot and the flag is cleared so a later frame can try again.
                    FangKuaiInfo storeFangKuaiInfo = gameScript.GetOneStoreFangKuai();
                    if (storeFangKuaiInfo != null && positionEmptyIndexList.Contains(indexStr))
                    {
                        // The slot is marked occupied and the store block removed before
                        // shootFangkuai is called, so the same slot and block are not picked again
                        // on a later frame.
                        gameScript.countDownClear();
                        gameScript.setPositionIndex(indexStr, storeFangKuaiInfo.ObjectType, storeFangKuaiInfo.ColorType);
                        gameScript.RemoveStoreFangKuai();
                        gameScript.setIsNeedFillFangKuai(true);
                        gameScript.shootFangkuai(indexStr, storeFangKuaiInfo.ObjectType, storeFangKuaiInfo.ColorType);
                    }
                    else
                    {
                        shootStatus = false;
                    }
                    
                }
            }
            // Attack blocks are only placed on a frame where no shot was started.
            if (!isShooting && gameScript.GetByAttackFangKuaiList().Count > 0)
            {
                //受到攻击时，蹦出指定个数的方块，且方块都为普通方块
                int attackFangKuaiNum = gameScript.GetByAttackFangKuaiList()[0];
                List<String> positionEmptyIndexListTmp = gameScript.getPositionEmptyIndexList();
                // The requested count is capped at the number of empty slots, for example 5
                // requested with 3 empty gives 3, which also keeps GetHashtableRandomNum able to
                // finish.
                if (positionEmptyIndexListTmp.Count < attackFangKuaiNum)
                {
                    attackFangKuaiNum = positionEmptyIndexListTmp.Count;
                }
                Hashtable hashtableRandom = GetHashtableRandomNum(attackFangKuaiNum, 0, positionEmptyIndexListTmp.Count);
                List<String> attackPositionEmptyIndexList = new List<string>();
                foreach (DictionaryEntry item in hashtableRandom)
                {
                    String indexStrTmp = positionEmptyIndexListTmp[int.Parse(item.Value.ToString())];
                    // Color type is 1 to 4, because the upper bound is excluded.
                    int colorTypeTmp = UnityEngine.Random.Range(1, 5);
                    // Each entry is encoded as "slot-2-1-color", for example slot "7" with color 3
                    // gives "7-2-1-3", while the slot itself is recorded as object type 1.
                    attackPositionEmptyIndexList.Add(indexStrTmp + "-" + 2 + "-" + 1 + "-" + colorTypeTmp);
                    gameScript.setPositionIndex(indexStrTmp, 1, colorTypeTmp);
                }
                gameScript.showMoreAttackNormalFangKuai(attackPositionEmptyIndexList.ToArray());
                // Removes the capped count, not the count that was first requested.
                gameScript.removeByAttackFangKuai(attackFangKuaiNum);
            }
            //检查是否游戏结束
            if (gameScript.gameOverCheck())
            {
                gameScript.gameOver(false);
            }
        }
    }

    /// <summary>
    /// Stores the slot and types for the event handlers, then restarts the matching state from
    /// normalized time 0. Object type 1 uses the player's skin id, for example skin 2 and slot "5"
    /// give "2_5". Any other type uses "0_" plus the slot.
    /// </summary>
    public void play(String indexStr, int objectType, int colorType)
    {
        this.objectType = objectType;
        this.colorType = colorType;
        this.indexStr = indexStr;
        if (objectType == 1)
        {
            if(playIndex == "play1")
            {
                animator.Play(gameScript.play1SkinId + "_" + indexStr, 0, 0f);
            }else
            {
                animator.Play(gameScript.play2SkinId + "_" + indexStr, 0, 0f);
            }
        }else
        {
            animator.Play("0_" + indexStr, 0, 0f);
        }
    }

    /// <summary>
    /// Called by the time-0 animation event.
    /// </summary>
    public void shootStart()
    {
        setMaterial(objectType, colorType);
        if(objectType == 1)
        {
            gameScript.getObjectFromPool((playIndex + "_" + ECommonEffectName.shoot_effet), positionParent);
        }
        float volume = 0;
        // The local player's own shots play at 0.4 volume and the other player's at 0.2.
        if (playIndex == gameScript.playIndex)
        {
            volume = 0.4f;
        }
        else
        {
            volume = 0.2f;
        }
        if (objectType == 2)
        {
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_qiu_throw, AudioManagerSingleton.AudioType.SFX, false, volume);
        }
        else if (objectType == 3)
        {
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_zhadan_throw, AudioManagerSingleton.AudioType.SFX, false, volume);
        }
        else
        {
            gameScript.gameAudioManager.PlaySound(playIndex, GameAudioManager.AudioClipName.shoot, GameAudioManager.AudioType.SFX, false, volume);
        }
    }

    /// <summary>
    /// Called by the 0.9-second animation event; only the instance whose playIndex matches the
    /// local player places the block, restarts the countdown and clears shootStatus.
    /// </summary>
    public void shootFinish()
    {
        if (shootGameObject != null)
        {
            gameScript.destoryEffet(shootGameObject);
            shootGameObject = null;
        }
        if (gameScript.playIndex == playIndex)
        {
            gameScript.showOneNormalFangKuai(indexStr, 1, objectType, colorType);
            gameScript.setShootIndex(null);
            gameScript.setIsCanClick(true);
            gameScript.countDownStart();
            shootStatus = false;
        }
    }

    /// <summary>
    /// Any previous effect is released first, so at most one effect is held; an object type other
    /// than 1 to 3 leaves none.
    /// </summary>
    public void setMaterial(int objectType, int colorType)
    {
        if (shootGameObject != null)
        {
            gameScript.destoryEffet(shootGameObject);
            shootGameObject = null;
        }
        if (objectType == 1)
        {
            shootGameObject = gameScript.getObjectFromPool((playIndex + "_" + getFangKuaiEffectName(colorType)), positionParent);
        }else if (objectType == 2)
        {
            shootGameObject = gameScript.playCommonEffet(getQiuEffectName(colorType), positionParent, true);
        }else if (objectType == 3)
        {
            shootGameObject = gameScript.getObjectFromPool(ECommonEffectName.zhadan.ToString(), positionParent);
        }
    }

    /// <summary>
    /// Returns num distinct integers from min (inclusive) to max (exclusive) as the values. Keys
    /// count draw attempts, so they can have gaps where a duplicate was rejected. num must not
    /// exceed max - min, or the loop never ends; num 0 returns an empty table.
    /// </summary>
    public static Hashtable GetHashtableRandomNum(int num, int min, int max)
    {
        System.Random willRandom = new System.Random();
        Hashtable hs = new Hashtable();

        int key = 0;

        while (hs.Count < num)
        {
            int randomNum = willRandom.Next(min, max);

            if (!(hs.ContainsValue(randomNum)))
            {
                hs.Add(key, randomNum);
            }

            key++;
        }
        return hs;
    }

    /// <summary>
    /// Color type 1, 2 and 3 map to red, yellow and blue; any other value, including 4, falls
    /// through to green.
    /// </summary>
    private String getFangKuaiEffectName(int colorType)
    {
        String effectName = null;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.fangkuai_red.ToString();
        }else if (colorType == 2)
        {
            effectName = ECommonEffectName.fangkuai_yellow.ToString();
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.fangkuai_blue.ToString();
        }
        else
        {
            effectName = ECommonEffectName.fangkuai_green.ToString();
        }
        return effectName;
    }

    /// <summary>
    /// Same color mapping as getFangKuaiEffectName, for the qiu effects.
    /// </summary>
    private String getQiuEffectName(int colorType)
    {
        String effectName = null;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.qiu_red.ToString();
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.qiu_yellow.ToString();
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.qiu_blue.ToString();
        }
        else
        {
            effectName = ECommonEffectName.qiu_green.ToString();
        }
        return effectName;
    }

}
