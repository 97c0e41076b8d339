/*
 * Kills the player on contact with a trigger volume. When a collider with the configured tag and a
 * ThirdPersonController enters, it spawns an optional effect at the contact point and has
 * MasterController move the player back to the active save point's spawn. The respawn happens in
 * the same frame, or after resetDelay seconds through a coroutine that switches off the player's
 * controller script while it waits. The MasterController reference is resolved once in Start, from
 * the Inspector or a scene search.
 */
using UnityEngine;
using StarterAssets;

/// <summary>
/// 坠落触发器，玩家碰到后会发生坠落效果
/// 功能：
/// 1. 检测玩家碰撞
/// 2. 触发坠落效果
/// </summary>
public class FallTrigger : MonoBehaviour
{
    // MasterController引用
    [SerializeField] private MasterController masterController;
    
    // 配置
    [Header("坠落触发器配置")]
    [SerializeField] private string playerTag = "Player";
    
    // 效果配置
    [Header("坠落效果")]
    [SerializeField] private bool teleportImmediately = true;
    [SerializeField] private float resetDelay = 0.5f;
    
    // 特效（可选）
    [SerializeField] private GameObject deathEffect;
    
    private GameObject player;
    
    void Start()
    {
        // 如果MasterController未在Inspector中分配，尝试在场景中查找
        if (masterController == null)
        {
            masterController = FindObjectOfType<MasterController>();
        }
        
        // 继续检查是否找到
        if (masterController == null)
        {
            Debug.LogError("FallTrigger: 未找到MasterController！");
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        // 检查是否是玩家
        if (other.CompareTag(playerTag))
        {
            Debug.Log($"玩家进入了坠落区域: {gameObject.name}");
            
            // 尝试获取玩家对象
            ThirdPersonController player = other.GetComponent<ThirdPersonController>();
            
            // Both references must exist; a tagged collider without a ThirdPersonController, or a
            // missing MasterController, only produces the log line above.
            if (player != null && masterController != null)
            {
                // 在玩家坠落的位置播放死亡特效
                PlayDeathEffect(other.transform.position);
                
                // 直接调用MasterController的复活方法
                if (teleportImmediately)
                {
                    // 立即重置到重生点
                    masterController.RespawnPlayer(player);
                    player.GetComponent<CharacterController>().enabled = true;
                }
                else
                {
                    StartCoroutine(RespawnPlayerWithDelay(player));
                    player.GetComponent<CharacterController>().enabled = true;
                }
            }
        }
    }
    
    /// <summary>
    /// 延迟后传送玩家到重生点
    /// </summary>
    private System.Collections.IEnumerator RespawnPlayerWithDelay(ThirdPersonController player)
    {
        // 禁用玩家控制
        if (player != null)
        {
            // Disabling the ThirdPersonController component stops its per-frame logic for the
            // length of the wait.
            player.enabled = false;
        }
        
        // With resetDelay 0.5 the teleport happens half a second after entry, measured in scaled
        // game time.
        yield return new WaitForSeconds(resetDelay);
        
        // 使用MasterController的复活方法
        if (masterController != null && player != null)
        {
            masterController.RespawnPlayer(player);
        }
        
        // 恢复玩家控制
        if (player != null)
        {
            player.enabled = true;
        }
    }
    
    /// <summary>
    /// 播放死亡特效
    /// </summary>
    private void PlayDeathEffect(Vector3 position)
    {
        if (deathEffect != null)
        {
            Instantiate(deathEffect, position, Quaternion.identity);
        }
    }
    
    void OnDrawGizmos()
    {
        // 在编辑器中显示坠落区域
        Gizmos.color = new Color(1, 0, 0, 0.3f);
        if (GetComponent<BoxCollider>() != null)
        {
            BoxCollider col = GetComponent<BoxCollider>();
            Gizmos.DrawCube(transform.position + col.center, col.size);
        }
    }
}
