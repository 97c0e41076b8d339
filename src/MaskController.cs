/*
 * Holds a process-wide registry of mask-tagged objects in three lists, one each for red, blue and
 * yellow, filled as ObjectMaskTag components register themselves. Switching to a mask enables
 * colliders on that mask's objects and disables them on the other two. It then hands every list's
 * renderers, with a per-list on/off flag, to the player's StartTransitionMask with a 0.15
 * duration, so the visual change is left to the player. The single instance is created lazily by
 * whichever caller arrives first, and its lists outlive scene loads until Clear empties them.
 */
using System.Collections.Generic;
using UnityEngine;
using StarterAssets;

/// <summary>
/// 面具控制器 - 管理物体在不同面具状态下的显示和隐藏
/// </summary>
public class MaskController
{
    /// <summary>
    /// 面具对象列表 - 每个索引对应不同的面具类型
    /// 索引0: 红色面具
    /// 索引1: 蓝色面具
    /// 索引2: 黄色面具
    /// </summary>
    public List<ObjectMaskTag>[] maskObjects;
    
    /// <summary>
    /// 单例实例
    /// </summary>
    public static MaskController Instance { get; private set; }
    
    /// <summary>
    /// 创建单例实例
    /// </summary>
    public static void CreateInstance()
    {
        // Replaces any existing instance, dropping everything it had registered.
        Instance = new MaskController();
    }
    
    /// <summary>
    /// 构造函数 - 初始化面具对象列表
    /// </summary>
    public MaskController()
    {
        // 初始化所有面具类型的列表
        maskObjects = new List<ObjectMaskTag>[3];
        maskObjects[0] = new List<ObjectMaskTag>(); // 红色面具物体
        maskObjects[1] = new List<ObjectMaskTag>(); // 蓝色面具物体  
        maskObjects[2] = new List<ObjectMaskTag>(); // 黄色面具物体
    }
    
    /// <summary>
    /// 注册面具物体到全局列表中
    /// </summary>
    public static void RegisterMaskObject(ObjectMaskTag ob)
    {
        if (ob == null)
            return;
            
        if (Instance == null)
            CreateInstance();
        
        // 根据面具类型添加到对应的列表
        if (ob.maskType == ObjectMaskTag.MaskType.red)
        {
            Instance.maskObjects[0].Add(ob);
        }
        else if (ob.maskType == ObjectMaskTag.MaskType.blue)
        {
            Instance.maskObjects[1].Add(ob);
        }
        else if (ob.maskType == ObjectMaskTag.MaskType.yellow)
        {
            Instance.maskObjects[2].Add(ob);
        }
    }
    
    /// <summary>
    /// 切换面具 - 根据目标面具类型显示/隐藏对应物体
    /// </summary>
    /// <param name="maskType">目标面具类型：0=红色, 1=蓝色, 2=黄色, 3=none</param>
    public static void SwitchMask(ObjectMaskTag.MaskType maskType, ThirdPersonController player)
    {   
        // Each branch builds the same three-slot layout: slot i holds list i's renderers, and
        // isMaskOn[i] says whether that list becomes visible. For example, blue gives renderers
        // [red, blue, yellow] with flags [false, true, false]. A none mask matches no branch and
        // changes nothing.
        if (maskType == ObjectMaskTag.MaskType.red)
        {
            // 显示红色面具物体，隐藏其他面具物体
            List<Renderer>[] renderers = new List<Renderer>[]
            {
                Instance.TurnMaskObjects(0, true, player),
                Instance.TurnMaskObjects(1, false, player),
                Instance.TurnMaskObjects(2, false, player),
            };
            
            bool[] isMaskOn = new bool[]
            {
                true,
                false,
                false,
            };
            
            player.StartTransitionMask(renderers, isMaskOn, 0.15f);
        }
        else if (maskType == ObjectMaskTag.MaskType.blue)
        {
            // 显示蓝色面具物体，隐藏其他面具物体
            List<Renderer>[] renderers = new List<Renderer>[]
            {
                Instance.TurnMaskObjects(0, false, player),
                Instance.TurnMaskObjects(1, true, player),
                Instance.TurnMaskObjects(2, false, player),
            };
            
            bool[] isMaskOn = new bool[]
            {
                false,
                true,
                false,
            };
            
            player.StartTransitionMask(renderers, isMaskOn, 0.15f);
        }
        else if (maskType == ObjectMaskTag.MaskType.yellow)
        {
            // 显示黄色面具物体，隐藏其他面具物体
            List<Renderer>[] renderers = new List<Renderer>[]
            {
                Instance.TurnMaskObjects(0, false, player),
                Instance.TurnMaskObjects(1, false, player),
                Instance.TurnMaskObjects(2, true, player),
            };
        
            bool[] isMaskOn = new bool[]
            {
                false,
                false,
                true,
            };

            player.StartTransitionMask(renderers, isMaskOn, 0.15f);
        }
    }

    /// <summary>
    /// Empties the lists but keeps the instance; it does nothing when no instance exists yet.
    /// </summary>
    public static void Clear()
    {
        if (Instance == null)
            return;
        
        Instance.maskObjects[0].Clear();
        Instance.maskObjects[1].Clear();
        Instance.maskObjects[2].Clear();
    }
    
    /// <summary>
    /// 控制指定面具类型的物体碰撞状态，并收集其渲染器
    /// 碰撞器直接启用/禁用，渲染器交给过渡效果处理
    /// </summary>
    /// <param name="index">面具类型索引：0=红色, 1=蓝色, 2=黄色</param>
    /// <param name="isEnabled">true=启用碰撞器，false=禁用碰撞器</param>
    private List<Renderer> TurnMaskObjects(int index, bool isEnabled, ThirdPersonController player)
    {
        // 参数校验：确保索引有效且列表存在
        if (maskObjects == null || maskObjects.Length <= index)
        {
            // 如果索引超出范围或列表为空，直接返回null
            Debug.LogError($"Can not turn off {index}");
            // Only reachable for an index of 3 or more; SwitchMask passes only 0 to 2.
            return null;
        }
        
        List<Renderer> renderers = new List<Renderer>();
        
        // 遍历指定面具类型的所有物体
        for (int i = 0; i < maskObjects[index].Count; i++)
        {
            // 获取当前物体组件
            Component o = maskObjects[index][i];
            
            // 获取物体的碰撞器组件（用于物理碰撞检测）
            Collider collider = o.GetComponent<Collider>();
            
            // 获取物体的渲染器组件（用于视觉显示）
            Renderer renderer = o.GetComponent<Renderer>();
            
            // 设置碰撞器的启用状态
            // 当isEnabled=true时，碰撞器启用，玩家可以与物体碰撞
            // 当isEnabled=false时，碰撞器禁用，玩家可以穿透物体
            if (collider != null)
            {
                // Collider state changes immediately, before any visual transition, so a newly
                // shown object is solid at once and a hidden one can be passed through straight
                // away.
                collider.enabled = isEnabled;
            }
            
            // 收集渲染器，用于过渡效果
            if (renderer != null)
            {
                // Renderers are collected whether the list is turning on or off; the isMaskOn flag
                // supplied by SwitchMask gives the direction for each list.
                renderers.Add(renderer);
            }
        }
        
        return renderers;
    }
}
