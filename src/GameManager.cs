/*
 * Keeps one persistent game-state object across scene loads. It tracks started and game-over flags
 * and reloads the active scene on failure or when the restart key is pressed. Both reload paths
 * clear MaskController's static lists and reset Time.timeScale before loading, so mask objects in
 * the new scene register into empty lists. Escape quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏管理器（单例模式）
/// 功能：
/// 1. 管理游戏状态
/// 2. 处理游戏失败和重开
/// 3. 游戏全局设置
/// 4. 场景管理
/// </summary>
public class GameManager : MonoBehaviour
{
    // 单例实例
    public static GameManager Instance { get; private set; }
    
    // 游戏状态
    [Header("游戏状态")]
    public bool isGameOver = false;
    public bool isGameStarted = false;
    
    // 重开设置
    [Header("重开设置")]
    public KeyCode restartKey = KeyCode.R;
    public float restartDelay = 0.5f;
    
    /// <summary>
    /// Awake在Start之前调用，用于初始化
    /// </summary>
    void Awake()
    {
        // GameManager 需要贯穿整个游戏
        if (Instance == null)
        {
            Instance = this;
            // The first instance survives scene loads; later copies arriving with a reloaded scene
            // destroy themselves in the else branch, so the sceneLoaded handler below is attached
            // only once.
            DontDestroyOnLoad(gameObject);
            // 场景重新加载完成后才清除 isGameOver，加载前的重复 GameOver 会被忽略
            SceneManager.sceneLoaded += (scene, mode) => isGameOver = false;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        
        Debug.Log("GameManager初始化完成");
    }
    
    /// <summary>
    /// 每帧检测输入
    /// </summary>
    void Update()
    {
        // 按R键重开游戏
        if (Input.GetKeyDown(restartKey))
        {
            // Each R press triggers a full reload, regardless of isGameOver.
            RestartGame();
        }
        
        // 按ESC键退出游戏
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitGame();
        }
    }
    
    /// <summary>
    /// 开始游戏（可在这里初始化游戏数据）
    /// </summary>
    public void StartGame()
    {
        if (isGameStarted)
        {
            // Repeated calls are ignored until GameOver or RestartGame clears isGameStarted.
            return;
        }
        
        isGameStarted = true;
        isGameOver = false;
        Time.timeScale = 1f;
        
        Debug.Log("游戏开始！");
    }
    
    /// <summary>
    /// 游戏结束（失败）
    /// </summary>
    public void GameOver(string reason = "游戏失败")
    {
        if (isGameOver)
        {
            return; // 防止重复调用
        }
        
        isGameOver = true;
        Debug.Log($"游戏结束: {reason}");
    
        // 重置状态，确保下一次游戏能正常开始
        isGameStarted = false;
        // MaskController is a static, non-scene object, so without this its lists would still hold
        // tags from the scene being unloaded.
        MaskController.Clear();
        
        // 恢复游戏时间
        Time.timeScale = 1f;
    
        // 自动重开
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    
    /// <summary>
    /// 重开游戏
    /// </summary>
    public void RestartGame()
    {
        Debug.Log("重新开始游戏...");
        
        // 重置游戏状态
        isGameOver = false;
        isGameStarted = false;
        
        MaskController.Clear();
        
        // 恢复游戏时间
        Time.timeScale = 1f;
        
        // 重新加载当前场景
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    
    /// <summary>
    /// 退出游戏
    /// </summary>
    public void QuitGame()
    {
        Debug.Log("退出游戏");
        Application.Quit();
    }
    
    /// <summary>
    /// 获取当前场景名称
    /// </summary>
    public string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }
}
