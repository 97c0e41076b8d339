using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Level
{
    private GameObject canvas;

    private void Menu() => Host.Reset(("Menu", () => canvas = Make("Canvas", 0, 0, typeof(UIStart))), ("Level", () => Make("Floor", 0, 0)));

    [Fact]
    public void StartButtonOpensSceneOneAndQuitButtonEndsTheGame()
    {
        Menu();
        canvas.SendMessage("StartGame");
        Host.Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(canvas == null);

        Menu();
        canvas.SendMessage("QuitGame");
        Assert.True(Host.Quit);
    }
}

public class GameManagerTests : Level
{
    private GameObject marker;

    private GameManager Build()
    {
        Scene(() =>
        {
            Make("GameManager", 0, 0, typeof(GameManager));
            Make("RedPlatform", 0, 5, typeof(BoxCollider), typeof(ObjectMaskTag));
            marker = Make("Marker", 0, 0);
        });
        return GameManager.Instance;
    }

    [Fact]
    public void OneInstanceRestartsWithRAndQuitsWithEscape()
    {
        GameManager manager = Build();
        GameObject second = Make("GameManager2", 0, 0, typeof(GameManager));
        Host.Run(1);
        Assert.True(second == null);
        Assert.Same(manager, GameManager.Instance);

        manager.StartGame();
        GameObject oldMarker = marker;
        Host.Run(1, KeyCode.R);
        Assert.Empty(MaskController.Instance.maskObjects[0]);
        Assert.False(manager.isGameStarted);
        Host.Run(1);
        Assert.True(oldMarker == null && marker != null);
        Assert.Same(manager, GameManager.Instance);
        Assert.Single(MaskController.Instance.maskObjects[0]);
        Assert.Equal("Level", manager.GetCurrentSceneName());

        Host.Run(1, KeyCode.Escape);
        Assert.True(Host.Quit);
    }

    [Fact]
    public void StartGameRunsOnceUntilGameOverReloadsTheScene()
    {
        GameManager manager = Build();
        manager.StartGame();
        manager.StartGame();
        Assert.Single(Regex.Matches(Log.ToString(), "游戏开始！"));

        GameObject oldMarker = marker;
        manager.GameOver("被球抓到");
        Assert.Contains("游戏结束: 被球抓到", Log.ToString());
        Host.Run(1);
        Assert.True(oldMarker == null && marker != null);

        manager.StartGame();
        Assert.Equal(2, Regex.Matches(Log.ToString(), "游戏开始！").Count);
    }
}
