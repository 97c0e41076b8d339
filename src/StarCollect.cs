/*
 * A star pickup that registers with MaskController like any mask-tagged object. Unlike
 * ObjectMaskTag's Awake, this one leaves its collider and renderer enabled. On contact with the
 * player it reports the pickup and removes its own collider and renderer.
 */
using UnityEngine;
using StarterAssets;

/// <summary>
/// 星星收集物品
/// 玩家碰触后即可获得星星，获得五个星星才可通关
/// </summary>
public class StarCollect : ObjectMaskTag
{
    /// <summary>
    /// Awake方法 - 在脚本创建时自动注册到MaskController
    /// 确保物体在游戏开始时就被正确管理
    /// </summary>
    void Awake()
    {
        // 确保MaskController已初始化
        if (MaskController.Instance == null)
        {
            MaskController.CreateInstance();
        }
        
        // 将当前物体注册到对应的面具类型列表中
        MaskController.RegisterMaskObject(this);
    }

    void OnTriggerEnter(Collider other)
    {
        ThirdPersonController player = other.GetComponent<ThirdPersonController>();

        if (player != null)
        {
            // 收集到了星星
            player.StarCollected();
            // 使用Collider而不是GameObject.SetActive，这样是联动的
            Collider col = GetComponent<Collider>();
            Renderer ren = GetComponent<Renderer>();
            
            // Destroying the components rather than disabling them stops later mask switches from
            // bringing the star back, since MaskController then finds no collider or renderer on
            // it.
            if (col != null)
                Destroy(col);
            
            if (ren != null)
                Destroy(ren);
        }
    }
}
