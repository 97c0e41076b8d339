using System;
using System.IO;
using StarterAssets;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: builds a small scene through the stand-in, as a level joins the scripts, and
/// reads what they log.
/// </summary>
public abstract class Level : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    protected readonly StringWriter Errors = new StringWriter();
    private readonly TextWriter stdout = Console.Out;
    private readonly TextWriter stderr = Console.Error;

    protected Level()
    {
        Console.SetOut(Log);
        Console.SetError(Errors);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
    }

    /// <summary>
    /// A clean world whose scene 0 is built by build.
    /// </summary>
    protected static void Scene(Action build) => Host.Reset(("Level", build));

    protected static GameObject Make(string name, float x, float z, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    protected static T Make<T>(string name, float x, float z, params Type[] components) where T : Component =>
        (T)Make(name, x, z, components).AddComponent(typeof(T));

    /// <summary>
    /// The player: tag Player, a CharacterController and the ThirdPersonController.
    /// </summary>
    protected static ThirdPersonController Player(float x = 0, float z = 0)
    {
        GameObject go = Make("Player", x, z, typeof(CharacterController));
        go.tag = "Player";
        return go.AddComponent<ThirdPersonController>();
    }

    protected static void AssertAt(float x, float y, float z, Component c)
    {
        Vector3 p = c.transform.position;
        Assert.True(Math.Abs(p.x - x) < 1e-3 && Math.Abs(p.y - y) < 1e-3 && Math.Abs(p.z - z) < 1e-3, $"{c.name} at {p}");
    }
}
