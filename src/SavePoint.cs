/*
 * Marks a checkpoint: when any collider carrying a ThirdPersonController enters its trigger, it
 * tells MasterController, which makes it the sole active point and the respawn target. spawnPoint,
 * if set, gives the respawn location; otherwise the save point's own transform is used.
 */
using UnityEngine;
using StarterAssets;

/// <summary>
/// 存档点 - 玩家可以在此保存游戏进度并复活
/// 
/// 存档点状态：
/// - State 0 (Inactive): 未激活状态
/// - State 1 (Active): 激活状态，玩家在此存档点，死亡时从此复活
/// </summary>
public class SavePoint : MonoBehaviour
{
    // 存档点ID
    [Header("SavePoint配置")]
    [SerializeField]
    public int savePointID;

    // 存档点状态：Inactive = 0, Active = 1
    [SerializeField]
    public SavePointState currentState = SavePointState.Inactive;
    
    // 存档点重生位置（挂载在存档点下的GameObject）
    [SerializeField]
    public Transform spawnPoint;

    [SerializeField]
    public MasterController MasterController;

    /// <summary>
    /// 存档点状态枚举
    /// </summary>
    public enum SavePointState
    {
        Inactive = 0,  // 未激活
        Active = 1     // 激活（玩家在此存档点）
    }

    void Start()
    {
        // 如果存档点未在Inspector中分配MasterController，尝试在场景中查找
        if (MasterController == null)
        {
            // Only fills the gap; a reference set earlier, by the Inspector or by
            // MasterController.FindAllSavePoints, is kept.
            MasterController = FindObjectOfType<MasterController>();
        }
    }

    /// <summary>
    /// 触发器进入事件 - 当玩家进入存档点触发器时激活存档点
    /// </summary>
    void OnTriggerEnter(Collider other)
    {        
        // 检查是否是玩家
        if (other.GetComponent<ThirdPersonController>() != null)
        {
            // 调用MasterController来更新存档点状态
            MasterController.OnSavePointTriggered(this);
        
            // Re-entering the active point repeats the reset and reactivation; the respawn target
            // stays the same.
            Debug.Log("玩家进入了触发器区域！");
        }
    }
    
    /// <summary>
    /// 设置存档点状态
    /// </summary>
    /// <param name="newState">新状态</param>
    public void SetState(SavePointState newState)
    {
        // 根据状态值打印对应的信息
        if (newState == SavePointState.Inactive)
        {
            Debug.Log($"SavePoint {savePointID} 状态设置为 0 (Inactive)");
        }
        else if (newState == SavePointState.Active)
        {
            Debug.Log($"SavePoint {savePointID} 状态设置为 1 (Active)");
        }
        
        // Only stores the value and logs it; nothing in this class reacts to the change.
        currentState = newState;
    }
}
