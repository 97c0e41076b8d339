/*
 * Tests for mask switching and star pickup, each on a fresh scene built through the Level base and
 * then driven frame by frame with Host.Run and key presses. The mask tests put three coloured
 * platforms at one spot and check that a number key makes only the matching platform solid and
 * fades its renderer in. The star test walks the player through five stars in a row and reads the
 * count from the log.
 */
using StarterAssets;
using UnityEngine;
using Xunit;

public class MaskTests : Level
{
    private ThirdPersonController player;
    private ObjectMaskTag red, blue, yellow;

    private ObjectMaskTag Platform(string name, ObjectMaskTag.MaskType type)
    {
        ObjectMaskTag tag = Make<ObjectMaskTag>(name, 0, 5, typeof(BoxCollider), typeof(Renderer));
        tag.maskType = type;
        return tag;
    }

    private void Build()
    {
        // MaskController keeps its registry statically, so it is cleared before each scene;
        // otherwise platforms from an earlier test would still be switched.
        MaskController.Clear();
        Scene(() =>
        {
            player = Player();
            red = Platform("Red", ObjectMaskTag.MaskType.red);
            blue = Platform("Blue", ObjectMaskTag.MaskType.blue);
            yellow = Platform("Yellow", ObjectMaskTag.MaskType.yellow);
        });
    }

    private static bool Solid(Component c) => c.GetComponent<Collider>().enabled;
    private static Renderer Look(Component c) => c.GetComponent<Renderer>();

    [Fact]
    public void KeysPutOnAMaskAndItsPlatformsFadeIn()
    {
        Build();
        // Before any key is pressed, every coloured platform starts both non-solid and invisible.
        Assert.False(Solid(red) || Solid(blue) || Solid(yellow));
        Assert.False(Look(red).enabled || Look(blue).enabled || Look(yellow).enabled);

        Host.Run(1, KeyCode.Alpha1);
        Assert.True(Solid(red));
        Assert.False(Solid(blue) || Solid(yellow));
        Assert.True(Look(red).enabled);
        // The collider turns on at once, but the colour starts fully transparent: alpha goes from
        // 0, through a middle value after four more frames, to 1 after eight.
        Assert.Equal(0f, Look(red).material.color.a);
        Host.Run(4);
        Assert.InRange(Look(red).material.color.a, 0.1f, 0.9f);
        Host.Run(4);
        Assert.Equal(1f, Look(red).material.color.a);

        Host.Run(1, KeyCode.Alpha2);
        Assert.True(Solid(blue));
        Assert.False(Solid(red));
        // The old platform loses its collider at once but keeps rendering while it fades out; it
        // is hidden within eight frames.
        Assert.True(Look(red).enabled);
        Host.Run(8);
        Assert.False(Look(red).enabled);
        Assert.True(Look(blue).enabled);
        Assert.Equal(1f, Look(blue).material.color.a);

        Host.Run(1, KeyCode.Alpha3);
        Host.Run(8);
        Assert.True(Solid(yellow) && Look(yellow).enabled);
        Assert.False(Solid(blue) || Look(blue).enabled);
    }

    [Fact]
    public void NoneChangesNothingAndIsNotRegistered()
    {
        Build();
        ObjectMaskTag none = Platform("None", ObjectMaskTag.MaskType.none);
        Host.Run(1, KeyCode.Alpha1);
        Host.Run(8);
        // Switching to none leaves the red mask in place rather than clearing all platforms.
        MaskController.SwitchMask(ObjectMaskTag.MaskType.none, player);
        Host.Run(8);
        Assert.True(Solid(red) && Look(red).enabled);
        Assert.False(Solid(blue) || Look(blue).enabled);
        Assert.DoesNotContain(none, MaskController.Instance.maskObjects[0]);
        Assert.False(Solid(none));
    }
}

public class StarTests : Level
{
    [Fact]
    public void EachStarCountsOnceAndTheFifthClearsTheLevel()
    {
        StarCollect first = null;
        Scene(() =>
        {
            Player();
            for (int i = 0; i < 5; i++)
            {
                // Stars sit at z = 1 to 5, one unit apart, so walking forward meets them in order.
                StarCollect star = Make<StarCollect>("Star" + i, 0, 1 + i, typeof(BoxCollider), typeof(Renderer));
                star.maskType = ObjectMaskTag.MaskType.none;
                first ??= star;
            }
        });
        Assert.True(first.GetComponent<Renderer>().enabled);

        Host.Run(15, KeyCode.W);
        Assert.Contains("收集到星星：1/5", Log.ToString());
        Assert.Null(first.GetComponent<Collider>());
        Assert.Null(first.GetComponent<Renderer>());

        // Walking back and then forward again passes the first star's spot a second time; the
        // missing "6/5" proves it is not counted twice.
        Host.Run(15, KeyCode.S);
        Host.Run(120, KeyCode.W);
        Assert.DoesNotContain("6/5", Log.ToString());
        Assert.Contains("收集到五颗星星，关卡通关！", Log.ToString());
    }
}
