using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// UI开始界面脚本
/// 处理开始游戏和退出游戏按钮点击事件
/// </summary>
public class UIStart : MonoBehaviour
{
    /// <summary>
    /// Unity生命周期方法 - 脚本启动时调用
    /// </summary>
    void Start()
    {
        Debug.Log("UIStart脚本已启动，挂载在: " + gameObject.name);
    }

    /// <summary>
    /// 开始游戏按钮点击事件处理
    /// 加载游戏主场景
    /// </summary>
    public void StartGame()
    {
        // 按钮是按顺序加载的
        SceneManager.LoadScene(1);

        // Scene 1 is loaded by build index, so the scene order in the build settings decides what
        // opens.
        print("Start");
    }

    /// <summary>
    /// 退出游戏按钮点击事件处理
    /// 关闭游戏应用程序
    /// </summary>
    public void QuitGame()
    {
        Debug.Log("退出游戏按钮被点击");
        
        // 调用Unity API退出游戏
        Debug.Log("应用程序退出");
        Application.Quit();
    }
}
