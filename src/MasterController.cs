/*
 * Tracks the scene's save points and moves the player to the active one on request. Save points
 * report player contact to OnSavePointTriggered, which deactivates every listed point and
 * activates the reporting one. RespawnPlayer, called by hazards, teleports the player to that
 * point's spawn transform, or to the point itself if none is set, raised by respawnHeightOffset.
 * Respawning also remembers the player, so Update can keep its CharacterController switched on
 * afterwards.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using StarterAssets;

/// <summary>
/// 主控制器 - 管理存档点系统和玩家复活逻辑
/// 
/// 功能：
/// 1. 管理所有存档点（SavePoint），确保只有一个状态为Active
/// 2. 处理玩家复活逻辑（当玩家死亡时，将玩家位置移动到重生点）
/// 3. 监听存档点的触发事件，更新当前激活的存档点
/// </summary>
public class MasterController : MonoBehaviour
{
    // 存档点列表（在Inspector中可见，便于配置）
    [SerializeField]
    public List<SavePoint> allSavePoints = new List<SavePoint>();
    
    // 当前激活的存档点（玩家最后激活的存档点）
    [SerializeField]
    public SavePoint currentActiveSavePoint;

    // 游戏主角
    public ThirdPersonController Gameplayer;

    /// <summary>
    /// Vertical lift in world units added to the spawn position; for example, a spawn at y=2 with
    /// offset 1 puts the player at y=3.
    /// </summary>
    [SerializeField]
    public float respawnHeightOffset;

    /// <summary>
    /// Start方法 - 初始化时查找场景中的所有存档点
    /// </summary>
    void Start()
    {
        // 查找场景中所有SavePoint组件
        FindAllSavePoints();
    }

    void Update()
    {
        if (Gameplayer != null)
        {
            // Runs only once a respawn has assigned Gameplayer; from then on it turns the
            // CharacterController back on in any frame where it finds it disabled.
            if (!Gameplayer.GetComponent<CharacterController>().enabled)     
                Gameplayer.GetComponent<CharacterController>().enabled = true;
        }
    }
    
    /// <summary>
    /// 查找场景中所有SavePoint组件
    /// </summary>
    public void FindAllSavePoints()
    {
        // 使用FindObjectsOfType查找所有SavePoint组件
        SavePoint[] savePoints = FindObjectsOfType<SavePoint>(true);
        
        // 清空现有列表
        allSavePoints.Clear();
        // The true argument above includes save points on inactive objects, so they are listed and
        // reset too.
        allSavePoints.AddRange(savePoints);
        
        // 为每个存档点设置引用
        foreach (SavePoint sp in allSavePoints)
        {
            if (sp.MasterController == null)
            {
                // Points already wired to a controller in the Inspector keep that reference.
                sp.MasterController = this;
            }
        }
    }
    
    /// <summary>
    /// 存档点触发回调（当玩家与存档点交互时调用）
    /// </summary>
    /// <param name="triggeredSavePoint">被触发的存档点</param>
    public void OnSavePointTriggered(SavePoint triggeredSavePoint)
    {
        if (triggeredSavePoint == null)
            return;
        
        Debug.Log($"SavePoint {triggeredSavePoint.savePointID} 被触发");
        
        // 重置所有其他存档点为Inactive状态
        ResetAllSavePoints();
        
        // 设置触发的存档点为Active状态
        triggeredSavePoint.SetState(SavePoint.SavePointState.Active);
        
        // 更新当前激活的存档点
        currentActiveSavePoint = triggeredSavePoint;
        
        Debug.Log($"SavePoint {triggeredSavePoint.savePointID} 已激活，其他SavePoint已重置");
    }
    
    /// <summary>
    /// 重置所有存档点为Inactive状态
    /// </summary>
    private void ResetAllSavePoints()
    {
        foreach (SavePoint sp in allSavePoints)
        {
            sp.SetState(SavePoint.SavePointState.Inactive);
        }
    }
    
    /// <summary>
    /// 玩家复活 - 将玩家位置移动到当前激活的存档点的重生点
    /// </summary>
    /// <param name="player">要复活的玩家</param>
    public void RespawnPlayer(ThirdPersonController player)
    {
        if (player == null)
        {
            Debug.LogError("RespawnPlayer: 玩家对象为空！");
            return;
        }
        
        // Until the player touches a save point there is no respawn target, so calls made before
        // that only log an error and leave the player in place.
        if (currentActiveSavePoint == null)
        {
            Debug.LogError("RespawnPlayer: 没有激活的SavePoint！");
            return;
        }
        
        // 获取当前激活的存档点的重生点
        Transform spawnPoint = GetCurrentSpawnPoint();
        
        if (spawnPoint == null)
        {
            Debug.LogError("RespawnPlayer: 重生点为空！");
            return;
        }
        
        Gameplayer = player;
        
        // 将玩家位置设置到重生点
        // 注意：使用position而不是localPosition，因为重生点可能在世界空间中
        Vector3 respawnPosition = spawnPoint.position + Vector3.up * respawnHeightOffset;

        // The CharacterController is turned off around the position write because, while enabled,
        // its own movement can overwrite a direct transform change and undo the teleport.
        player.GetComponent<CharacterController>().enabled = false;
        player.GetComponent<CharacterController>().transform.position = respawnPosition;
        player.GetComponent<CharacterController>().enabled = true;
        
        // 可选：重置玩家的速度（如果有Rigidbody）
        Rigidbody rb = player.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Clears leftover speed if the player also carries a Rigidbody; without one, only the
            // position changes.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// 重置玩家速度
    /// </summary>
    private void ResetPlayerVelocity(ThirdPersonController player)
    {
        // 如果有Rigidbody组件，重置速度
        Rigidbody rb = player.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }
    
    /// <summary>
    /// 获取当前激活存档点的重生点
    /// </summary>
    /// <returns>当前激活存档点的重生点Transform</returns>
    public Transform GetCurrentSpawnPoint()
    {
        if (currentActiveSavePoint != null)
        {
            if (currentActiveSavePoint.spawnPoint != null)
            {
                return currentActiveSavePoint.spawnPoint;
            }
            else
            {
                // 如果没有设置重生点，使用存档点本身的位置
                return currentActiveSavePoint.transform;
            }
        }
        Debug.LogError("没有激活的SavePoint！");
        return null;
    }
}
