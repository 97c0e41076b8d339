using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// 玩家控制器（挂载在带有CharacterController的玩家物体上）
    /// 功能：
    /// 1. WASD移动玩家
    /// 2. 数字键1、2、3戴上红、蓝、黄面具
    /// 3. 面具切换时渲染器淡入淡出
    /// 4. 统计收集的星星，五个通关
    /// </summary>
    public class ThirdPersonController : MonoBehaviour
    {
        /// <summary>
        /// The player of the loaded scene, set in Awake. TextController reads it in Start.
        /// </summary>
        public static ThirdPersonController PlayerInstance { get; private set; }

        [Header("移动")]
        public float MoveSpeed = 2.0f;

        // 通关所需的星星数量
        private const int StarsToClear = 5;

        private int starCount;
        private CharacterController controller;

        void Awake()
        {
            PlayerInstance = this;
            controller = GetComponent<CharacterController>();
        }

        void Update()
        {
            // 按1、2、3键切换面具
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                MaskController.SwitchMask(ObjectMaskTag.MaskType.red, this);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                MaskController.SwitchMask(ObjectMaskTag.MaskType.blue, this);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                MaskController.SwitchMask(ObjectMaskTag.MaskType.yellow, this);
            }

            // WASD移动，斜向移动不会更快
            Vector3 direction = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical")).normalized;
            controller.Move(direction * MoveSpeed * Time.deltaTime);
        }

        /// <summary>
        /// 面具过渡：打开的槽位渲染器启用并从透明淡入，关闭的槽位淡出后隐藏
        /// </summary>
        public void StartTransitionMask(List<Renderer>[] renderers, bool[] isMaskOn, float duration)
        {
            StartCoroutine(TransitionMask(renderers, isMaskOn, duration));
        }

        private IEnumerator TransitionMask(List<Renderer>[] renderers, bool[] isMaskOn, float duration)
        {
            SetEnabled(renderers, isMaskOn, true);

            float time = 0f;
            while (true)
            {
                float t = Mathf.Clamp01(time / duration);
                for (int i = 0; i < renderers.Length; i++)
                {
                    // TurnMaskObjects gives null for a slot it cannot read.
                    if (renderers[i] == null)
                        continue;
                    foreach (Renderer r in renderers[i])
                    {
                        Color color = r.material.color;
                        color.a = isMaskOn[i] ? t : 1f - t;
                        r.material.color = color;
                    }
                }
                if (t >= 1f)
                    break;
                yield return null;
                time += Time.deltaTime;
            }

            SetEnabled(renderers, isMaskOn, false);
        }

        /// <summary>
        /// Enables or disables the renderers of the slots whose isMaskOn equals value.
        /// </summary>
        private static void SetEnabled(List<Renderer>[] renderers, bool[] isMaskOn, bool value)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] != null && isMaskOn[i] == value)
                    renderers[i].ForEach(r => r.enabled = value);
            }
        }

        /// <summary>
        /// 收集到一颗星星，第五颗通关
        /// </summary>
        public void StarCollected()
        {
            starCount++;
            Debug.Log($"收集到星星：{starCount}/{StarsToClear}");

            if (starCount == StarsToClear)
            {
                Debug.Log("收集到五颗星星，关卡通关！");
            }
        }
    }
}
