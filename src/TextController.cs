/*
 * Reveals a TextMeshPro label as the player approaches. Within appearDis it fades the face,
 * outline and underlay alpha up and types the original text out over textBumpTime seconds. Outside
 * that range it hides the text and resets the typing.
 */
using UnityEngine;
using TMPro;
using StarterAssets;

public class TextController : MonoBehaviour
{
    public ThirdPersonController player; // 角色
    public TextMeshPro textComp;              // 文字
    public Renderer textRenderer;             // 渲染器

    public float appearDis = 5f; // 多大时开始显示（m）
    public float fadeDis = 1f; // 过度距离（m）
    public float textBumpTime = 1f; // 文字冒出所需时间（s）

    public string fullText;
    public float curTextRatio;

    void Start()
    {
        // 自动找角色
        if (ThirdPersonController.PlayerInstance != null)
        {
            player = ThirdPersonController.PlayerInstance;
        }
        textComp = GetComponent<TextMeshPro>();
        if (textComp != null)
        {
            // The full text is captured once here because DisplayTextRatio overwrites
            // textComp.text every frame.
            fullText = textComp.text;
        }
        textRenderer = GetComponent<Renderer>();
    }

    void DisplayTextRatio(float ratio)
    {
        if (textComp != null)
        {
            // Shows a floored prefix; for example, a 10-character text at ratio 0.35 shows 3
            // characters.
            textComp.text = fullText.Substring(0, (int)(fullText.Length * ratio));
        }
    }

    void Update()
    {
        if (player != null && textComp != null && textRenderer != null)
        {
            // 取文字
            if ((player.transform.position - transform.position).magnitude < appearDis)
            {
                textComp.enabled = true;

                Material mat = textRenderer.material;
                Color faceColor = mat.GetColor("_FaceColor");
                Color outlineColor = mat.GetColor("_OutlineColor");
                Color underlayColor = mat.GetColor("_UnderlayColor");

                // Alpha ramps over the first fadeDis metres inside the range: with appearDis 5 and
                // fadeDis 1, a distance of 4.5 gives 0.5, and anything under 4 gives full opacity.
                float alpha = Mathf.Clamp01((appearDis - (player.transform.position - transform.position).magnitude) / fadeDis);

                faceColor.a = alpha;
                outlineColor.a = alpha;
                underlayColor.a = alpha;

                mat.SetColor("_FaceColor", faceColor);      // 文字本体
                mat.SetColor("_OutlineColor", outlineColor);  // 描边
                mat.SetColor("_UnderlayColor", underlayColor); // 阴影
                
                curTextRatio += Time.deltaTime / textBumpTime;
                curTextRatio = Mathf.Clamp01(curTextRatio);
                
                DisplayTextRatio(curTextRatio);
            }
            else
            {
                textComp.enabled = false;
                // Leaving the range restarts the typing, so the text is typed out again on every
                // approach.
                curTextRatio = 0;
            }
        }
    }
}
