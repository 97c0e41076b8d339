// The start: the host's part, through the stand-in in stubs/. It lists the build's two scenes, loads
// the menu, runs frames from typed lines and prints a status line after each, and no more.
using System;
using System.Collections.Generic;
using System.Linq;
using StarterAssets;
using TMPro;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Host.Reset(("Menu", Menu), ("Level", Level));
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "click")
            {
                // 按钮：把方法发给同名物体
                GameObject target = Host.Objects.FirstOrDefault(go => go.name == words[1]);
                if (target == null)
                {
                    Console.WriteLine($"cannot read \"{line}\": no object named {words[1]}");
                    continue;
                }
                target.SendMessage(words[2]);
            }
            else
            {
                int frames = 1;
                bool counted = words.Length > 0 && int.TryParse(words[0], out frames) && frames > 0;
                List<KeyCode> keys = new List<KeyCode>();
                foreach (string word in words.Skip(counted ? 1 : 0))
                {
                    string name = Enum.GetNames(typeof(KeyCode)).FirstOrDefault(k => k.Equals(word, StringComparison.OrdinalIgnoreCase));
                    if (name == null)
                    {
                        Console.WriteLine($"cannot read \"{line}\": unknown key {word}");
                        keys = null;
                        break;
                    }
                    keys.Add(Enum.Parse<KeyCode>(name));
                }
                if (keys == null)
                    continue;
                Host.Run(counted ? frames : 1, keys.ToArray());
            }
            Status();
        }
        return 0;
    }

    /// <summary>
    /// The renderer's part: the player's position, the objects whose Renderer is on, and the text
    /// of each enabled TextMeshPro.
    /// </summary>
    private static void Status()
    {
        List<string> parts = new List<string>();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            parts.Add($"player {player.transform.position}");
        IEnumerable<string> visible = Host.Objects.Where(go => go.activeSelf && go.GetComponent<Renderer>() is Renderer r && r.enabled).Select(go => go.name);
        parts.Add("visible: " + string.Join(", ", visible));
        IEnumerable<string> texts = UnityEngine.Object.FindObjectsOfType<TextMeshPro>(false).Where(t => t.enabled).Select(t => $"\"{t.text}\"");
        parts.Add("text: " + string.Join(", ", texts));
        Console.WriteLine($"frame {Host.FrameCount}: " + string.Join("; ", parts));
    }

    private static GameObject Make(string name, float x, float z, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    /// <summary>
    /// An object that the player touches: a BoxCollider of that width and depth, 4 m high.
    /// </summary>
    private static GameObject Touchable(string name, float x, float z, float width, params Type[] components)
    {
        GameObject go = Make(name, x, z, components.Prepend(typeof(BoxCollider)).ToArray());
        go.GetComponent<BoxCollider>().size = new Vector3(width, 4, width);
        return go;
    }

    // 场景0：开始菜单
    private static void Menu()
    {
        Make("GameManager", 0, 0, typeof(GameManager));
        Make("Canvas", 0, 0, typeof(UIStart));
    }

    // 场景1：关卡
    private static void Level()
    {
        GameObject player = Make("Player", 0, 0, typeof(CharacterController), typeof(Renderer), typeof(ThirdPersonController));
        player.tag = "Player";

        Make("MasterController", 0, 0, typeof(MasterController)).GetComponent<MasterController>().respawnHeightOffset = 1f;

        SavePoint first = Touchable("SavePoint1", 0, 4, 2, typeof(Renderer), typeof(SavePoint)).GetComponent<SavePoint>();
        first.savePointID = 1;
        first.spawnPoint = Make("SpawnPoint1", 0, 2).transform;
        Touchable("SavePoint2", 0, 12, 2, typeof(Renderer), typeof(SavePoint)).GetComponent<SavePoint>().savePointID = 2;

        FallTrigger fall = Touchable("FallZone", 4, 0, 2, typeof(FallTrigger)).GetComponent<FallTrigger>();
        Host.Set(fall, "deathEffect", Host.Asset(new GameObject("DeathEffect", typeof(Renderer))));
        FallTrigger slowFall = Touchable("SlowFallZone", -4, 0, 2, typeof(FallTrigger)).GetComponent<FallTrigger>();
        Host.Set(slowFall, "teleportImmediately", false);

        Touchable("Ball", 0, 24, 1, typeof(Renderer), typeof(SimpleBallAI));

        string[] colours = { "Red", "Blue", "Yellow" };
        for (int i = 0; i < 3; i++)
        {
            Touchable(colours[i] + "Platform", 4 + 2 * i, 8, 2, typeof(Renderer), typeof(ObjectMaskTag)).GetComponent<ObjectMaskTag>().maskType = (ObjectMaskTag.MaskType)i;
        }

        for (int i = 0; i < 5; i++)
        {
            Touchable("Star" + (i + 1), -4 + 2 * i, -4, 1, typeof(Renderer), typeof(StarCollect)).GetComponent<StarCollect>().maskType = ObjectMaskTag.MaskType.none;
        }

        Make("Sign", 0, -10, typeof(Renderer), typeof(TextMeshPro), typeof(TextController)).GetComponent<TextMeshPro>().text = "收集五颗星星即可通关";
    }
}
