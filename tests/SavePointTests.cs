/*
 * Covers save points, fall zones and the chasing ball, which together decide where the player is
 * sent back to. MasterController collects the save points and tracks the single active one. A fall
 * zone or a catch by the ball then moves the player to that point, raised by respawnHeightOffset.
 * Distances are worked out from a walk speed of 0.04 units per frame, the rate shown by the
 * movement test.
 */
using StarterAssets;
using UnityEngine;
using Xunit;

public class SavePointTests : Level
{
    private MasterController master;
    private SavePoint first, hidden, other;

    private void Build()
    {
        Scene(() =>
        {
            Player();
            master = Make<MasterController>("MasterController", 0, 0);
            first = Make<SavePoint>("SavePoint1", 0, 1, typeof(BoxCollider));
            other = Make<SavePoint>("SavePoint2", 0, 2, typeof(BoxCollider));
            hidden = Make<SavePoint>("SavePoint3", 0, 9, typeof(BoxCollider));
            // Disabled inside the build callback, so the test can show that the master also finds
            // and links inactive save points.
            hidden.gameObject.SetActive(false);
        });
    }

    [Fact]
    public void MasterFindsAllSavePointsAndTheTouchedOneIsTheOnlyActive()
    {
        Build();
        Host.Run(1);
        Assert.Equal(3, master.allSavePoints.Count);
        Assert.Same(master, hidden.MasterController);

        Host.Run(15, KeyCode.W);
        // 15 frames of W reach z = 0.6, inside the first point's box at z = 1; 30 more frames
        // bring the player to the second point, which then becomes the only active one.
        Assert.Equal(SavePoint.SavePointState.Active, first.currentState);
        Host.Run(30, KeyCode.W);
        Assert.Same(other, master.currentActiveSavePoint);
        Assert.Equal(SavePoint.SavePointState.Active, other.currentState);
        Assert.Equal(SavePoint.SavePointState.Inactive, first.currentState);
    }

    [Fact]
    public void NullSavePointChangesNothing()
    {
        Build();
        Host.Run(1);
        master.OnSavePointTriggered(first);
        // A null trigger is ignored, so the active point stays as it was.
        master.OnSavePointTriggered(null);
        Assert.Same(first, master.currentActiveSavePoint);
        Assert.Equal(SavePoint.SavePointState.Active, first.currentState);
    }
}

public class FallTests : Level
{
    private ThirdPersonController player;
    private SavePoint savePoint;
    private FallTrigger fall;

    /// <summary>
    /// The player starts inside a save point with a fall zone ahead, entered in the 13th frame of W.
    /// </summary>
    private void Build(bool withSavePoint, bool immediately)
    {
        Scene(() =>
        {
            player = Player();
            Make<MasterController>("MasterController", 0, 0).respawnHeightOffset = 1.5f;
            if (withSavePoint)
                savePoint = Make<SavePoint>("SavePoint", 0, 0, typeof(BoxCollider));
            fall = Make<FallTrigger>("FallZone", 0, 1, typeof(BoxCollider));
            Host.Set(fall, "teleportImmediately", immediately);
            Host.Set(fall, "deathEffect", Host.Asset(new GameObject("DeathEffect", typeof(Renderer))));
        });
    }

    [Fact]
    public void FallSendsThePlayerToTheSpawnPoint()
    {
        Build(true, true);
        Transform spawn = Make("SpawnPoint", 3, -4).transform;
        savePoint.spawnPoint = spawn;
        Host.Run(13, KeyCode.W);
        Assert.Contains("玩家进入了坠落区域: FallZone", Log.ToString());
        // The spawn point (3, 0, -4) plus the 1.5 offset gives (3, 1.5, -4). The death effect
        // appears where the player entered the zone.
        AssertAt(3, 1.5f, -4, player);
        AssertAt(0, 0, 0.52f, Object.FindObjectOfType<Renderer>());
        Assert.Equal("DeathEffect(Clone)", Object.FindObjectOfType<Renderer>().name);
    }

    [Fact]
    public void DelayedFallWaitsWithTheControllerOffThenGoesToTheSavePoint()
    {
        Build(true, false);
        Host.Run(13, KeyCode.W);
        Host.Run(24, KeyCode.W);
        // During the delay the controller is off, so holding W does not move the player from z =
        // 0.52.
        Assert.False(player.enabled);
        AssertAt(0, 0, 0.52f, player);
        Host.Run(1, KeyCode.W);
        Assert.True(player.enabled);
        // With no spawnPoint set, the player goes to the save point's own position (0, 0, 0),
        // raised by 1.5.
        AssertAt(0, 1.5f, 0, player);
    }

    [Fact]
    public void NoActiveSavePointLogsAndTheUntaggedAreIgnored()
    {
        Build(false, true);
        Host.Run(13, KeyCode.W);
        Assert.Contains("没有激活的SavePoint", Errors.ToString());
        AssertAt(0, 0, 0.52f, player);

        // Clearing the captured log keeps messages from the first half out of the DoesNotContain
        // check that follows.
        Log.GetStringBuilder().Clear();
        Build(true, true);
        player.gameObject.tag = "Untagged";
        Host.Run(13, KeyCode.W);
        Assert.DoesNotContain("坠落区域", Log.ToString());
        AssertAt(0, 0, 0.52f, player);
    }
}

public class BallTests : Level
{
    [Fact]
    public void BallChasesCatchesAndTouchingSendsThePlayerBack()
    {
        ThirdPersonController player = null;
        SimpleBallAI ball = null;
        Scene(() =>
        {
            player = Player();
            Make<MasterController>("MasterController", 0, 0);
            Make<SavePoint>("SavePoint", 0, 0, typeof(BoxCollider));
            ball = Make<SimpleBallAI>("Ball", 0, 7, typeof(BoxCollider));
        });
        Host.Run(10);
        // At distance 7 the ball stays still while the player stands at the start.
        AssertAt(0, 0, 7, ball);

        Host.Run(100, KeyCode.W);
        Assert.Contains("玩家被抓到了！游戏失败！", Log.ToString());
        Vector3 caught = ball.transform.position;
        Assert.True(caught.z < 7 && Vector3.Distance(caught, player.transform.position) <= 1f);

        Host.Run(10, KeyCode.W);
        // Being caught sends the player back to the save point at z = 0, so after 10 more frames
        // of W the player is still within 0.5 of it.
        Assert.InRange(player.transform.position.z, 0f, 0.5f);
        Host.Run(10);
        // Once it has caught the player, the ball no longer moves.
        AssertAt(caught.x, caught.y, caught.z, ball);
    }
}
