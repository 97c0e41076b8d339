/*
 * Marks an object as belonging to one mask colour. On Awake it registers with MaskController and
 * starts with its collider and renderer off, so the object stays invisible and non-solid until a
 * mask switch turns its colour on.
 */
using UnityEngine;
using StarterAssets;

/// <summary>
/// 面具物体标记脚本
/// 
/// 使用方法：
/// 1. 将此脚本挂载到需要被面具控制的物体上
/// 2. 在Inspector中选择面具类型（红色/黄色/蓝色）
/// 3. MaskController会自动管理该物体的显示和隐藏
/// 
/// 面具类型说明：
/// - 红色面具：控制标记为红色面具的物体
/// - 黄色面具：控制标记为黄色面具的物体
/// - 蓝色面具：控制标记为蓝色面具的物体
/// </summary>
public class ObjectMaskTag : MonoBehaviour
{
    // 在Inspector中可见的面具类型选择
    public MaskType maskType;

    public enum MaskType
    {
        red,
        blue,
        yellow,
        /// <summary>
        /// none is never stored by MaskController.RegisterMaskObject, so objects tagged none stay
        /// hidden.
        /// </summary>
        none
    }
    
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
        
        // 默认隐藏面具物体
        // 使用Collider而不是GameObject.SetActive，这样是联动的
        Collider collider = GetComponent<Collider>();
        Renderer renderer = GetComponent<Renderer>();

        if (collider != null)
        {
            collider.enabled = false;
        }
        
        if (renderer != null)
        {
            renderer.enabled = false;
        }
    }
}
