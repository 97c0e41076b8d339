/*
 * Chases the player once they are within seeDistance, moving straight at them, and stops for good
 * when it gets within failDistance. Touching the player with its trigger instead sends the player
 * back to the active save point through MasterController.
 */
using UnityEngine;
using StarterAssets;

public class SimpleBallAI : MonoBehaviour
{
    public float speed = 3f;          // 追击速度
    public float seeDistance = 5f;     // 看见你的距离
    public float failDistance = 1f;    // 抓到你的距离
    public Transform player;           // 玩家引用
    
    [SerializeField]
    private MasterController masterController;

    [SerializeField] private string playerTag = "Player";

    /// <summary>
    /// Once set, Update returns at its first line, so the ball stays in place; nothing here clears
    /// it.
    /// </summary>
    private bool hasFailed;       // 是否已失败（只触发一次）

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

    void Update()
    {
        if (hasFailed) return;   // 已经抓到就不再动了
        
        // 找玩家
        if (player == null)
        {
            // 简单写法：场景里只有一个 Player 时用 Tag 找
            GameObject p = GameObject.FindGameObjectWithTag("Player");
            // The lookup uses the literal tag Player, not playerTag, and repeats each frame until
            // a player exists.
            if (p != null) player = p.transform;
            else return;   // 暂时没玩家就什么都不做
        }
        
        // 距离玩家多远
        float dist = Vector3.Distance(transform.position, player.position);
        
        // 看见玩家：开始追击
        if (dist <= seeDistance)
        {
            // 抓到玩家：失败
            if (dist <= failDistance)
            {
                // Catching the player only stops the ball; this path doesn't move the player.
                TriggerFailure();
                return;
            }
            
            // 正常追击
            transform.LookAt(player);                    // 面朝玩家
            // Moves speed × deltaTime per frame, for example 3 × 0.02 = 0.06 units at 50 fps;
            // LookAt tilts toward the player's pivot, so the step can include height.
            transform.position += transform.forward * speed * Time.deltaTime;  // 向前走
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(playerTag))
        {
            Debug.Log($"玩家进入了坠落区域: {gameObject.name}");

            // 尝试获取玩家对象
            ThirdPersonController player = other.GetComponent<ThirdPersonController>();

            // Unlike the distance check, contact doesn't set hasFailed, so the ball keeps chasing
            // after the respawn.
            if (player != null && masterController != null)
            {
                // 直接调用MasterController的复活方法
                
                masterController.RespawnPlayer(player);
                player.GetComponent<CharacterController>().enabled = true;
            }
        }
    }
    
    void TriggerFailure()
    {
        if (hasFailed) return;
        hasFailed = true;
        print("玩家被抓到了！游戏失败！");
    }

    void OnDrawGizmosSelected()
    {
        // 在Scene里画提示圈，方便你看距离范围
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, seeDistance);  // 看见范围

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, failDistance); // 抓到范围
    }
}
