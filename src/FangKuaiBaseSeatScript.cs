/*
 * Handles a click on an empty seat. The seat reads its player index and seat index from the names
 * of its ancestor objects, three and two levels up. A click is accepted only when the game has
 * started, the seat belongs to the local player, its index is in GameScript's empty list and
 * clicks are allowed. An accepted click records the seat, blocks clicks and plays a colored seat
 * effect.
 */
using UnityEngine;
/// <summary>
/// 方块基础座脚本 代表房间内的空位置
/// </summary>
public class FangKuaiBaseSeatScript : Photon.PunBehaviour
{

    private GameScript gameScript; // 游戏脚本
    // 用户指示
    private string playIndex;
    // 指示
    private string index;
    // Use this for initialization
    public void Start()
    {
        // 脚本
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        // 用户指示
        playIndex = transform.parent.parent.parent.name;
        // 指示
        index = transform.parent.parent.name;
    }

    /// <summary>
    /// 事件脚本
    /// </summary>
    private void OnClick()
    {
        if (gameScript.getGameState() != EGameRoomState.start)
        {
            return;
        }
        // 自己游戏
        if (playIndex != gameScript.playIndex)
        {
            return;
        }
        // 位置空的
        if (!gameScript.getPositionEmptyIndexList().Contains(index))
        {
            return;
        }
        // 是否点击
        if (!gameScript.getIsCanClick())
        {
            return;
        }
        // After this the click check above rejects every seat until setIsCanClick(true) is called.
        gameScript.setShootIndex(index);
        gameScript.setIsCanClick(false);
        // play1 gets the blue seat effect; any other index gets red.
        if (playIndex == "play1")
        {
            gameScript.playCommonEffet(ECommonEffectName.baseseat_blue.ToString(), transform, true);
        }
        else
        {
            gameScript.playCommonEffet(ECommonEffectName.baseseat_red.ToString(), transform, true);
        }
    }
}
