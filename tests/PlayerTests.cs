/*
 * Checks the sign, the player's movement and the debug gizmos by placing objects, moving the
 * player or pressing keys, and then reading component state, material colours or the log. Each
 * test builds its own scene with the Level helpers.
 */
using StarterAssets;
using TMPro;
using UnityEngine;
using Xunit;

public class SignTests : Level
{
    [Fact]
    public void SignFadesInByDistanceAndTypesOut()
    {
        ThirdPersonController player = null;
        TextMeshPro text = null;
        Scene(() =>
        {
            player = Player();
            text = Make<TextMeshPro>("Sign", 0, 10, typeof(Renderer));
            text.text = "收集五颗星星就能通关";
            text.gameObject.AddComponent<TextController>();
        });
        Material material = text.GetComponent<Renderer>().material;
        Host.Run(1);
        // The sign is 10 units from the player, and at that distance its text stays disabled.
        Assert.False(text.enabled);

        player.transform.position = new Vector3(0, 0, 5.5f);
        // At 4.5 units, after 26 frames, the first five characters are shown and the face and
        // outline alpha are both 0.5.
        Host.Run(26);
        Assert.True(text.enabled);
        Assert.Equal("收集五颗星", text.text);
        Assert.Equal(0.5f, material.GetColor("_FaceColor").a, 3);
        Assert.Equal(0.5f, material.GetColor("_OutlineColor").a, 3);

        player.transform.position = new Vector3(0, 0, 8);
        Host.Run(30);
        Assert.Equal("收集五颗星星就能通关", text.text);
        Assert.Equal(1f, material.GetColor("_UnderlayColor").a);

        // Leaving range hides the text; coming back starts from an empty string, so typing
        // restarts and does not resume.
        player.transform.position = Vector3.zero;
        Host.Run(1);
        Assert.False(text.enabled);
        player.transform.position = new Vector3(0, 0, 8);
        Host.Run(1);
        Assert.Equal("", text.text);
    }
}

public class MovingTests : Level
{
    [Fact]
    public void WasdMovesAtMoveSpeedAndMasterKeepsTheControllerOn()
    {
        ThirdPersonController player = null;
        MasterController master = null;
        Scene(() =>
        {
            player = Player();
            master = Make<MasterController>("MasterController", 0, 0);
        });
        Host.Run(50, KeyCode.W);
        Host.Run(25, KeyCode.D);
        // 50 frames of W give z = 2 and 25 frames of D give x = 1, which is 0.04 units per frame
        // on each axis.
        AssertAt(1, 0, 2, player);
        Host.Run(50, KeyCode.S, KeyCode.A);
        // Pressing S and A together still moves 0.04 per frame along the diagonal: 2 units over 50
        // frames, or 0.7071 × 2 on each axis, so the diagonal input is normalised.
        AssertAt(1 - 0.7071f * 2, 0, 2 - 0.7071f * 2, player);

        master.Gameplayer = player;
        player.GetComponent<CharacterController>().enabled = false;
        Host.Run(1);
        Assert.True(player.GetComponent<CharacterController>().enabled);
    }
}

public class GizmoTests : Level
{
    [Fact]
    public void FallZoneBoxAndBallRangesAreDrawn()
    {
        Scene(() => { });
        FallTrigger fall = Make<FallTrigger>("FallZone", 1, 3, typeof(BoxCollider));
        BoxCollider box = fall.GetComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(2, 3, 4);
        fall.gameObject.SendMessage("OnDrawGizmos");
        Make<SimpleBallAI>("Ball", 0, 7).gameObject.SendMessage("OnDrawGizmosSelected");

        // The cube is at the object position (1, 0, 3) plus the box centre (0, 1, 0). The ball's
        // spheres have radius 5 and radius 1, drawn in that order.
        Assert.Equal(new[]
        {
            "Gizmos.DrawCube (1.00, 1.00, 3.00) size (2.00, 3.00, 4.00) RGBA(1.000, 0.000, 0.000, 0.300)",
            "Gizmos.DrawWireSphere (0.00, 0.00, 7.00) radius 5 RGBA(1.000, 0.920, 0.016, 1.000)",
            "Gizmos.DrawWireSphere (0.00, 0.00, 7.00) radius 1 RGBA(1.000, 0.000, 0.000, 1.000)",
        }, Log.ToString().TrimEnd().Split('\n'));
    }
}
