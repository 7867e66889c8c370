/*
 * Runs one scene over the console. Unless the first argument is "client-example", every public
 * static method carrying [Scene] in any type of this assembly is registered with EngineHost under
 * the attribute's name. Then the scene named by the first argument, or "Start" when there is none,
 * is played with console input and output.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Marks a public static method of this assembly that builds the scene of that name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
    public SceneAttribute(string name) { Name = name; }
    public string Name { get; }
}

public static class ExampleScenes
{
    public const string FirstScene = "Start";

    /// <summary>Registers every [Scene] builder with the engine.</summary>
    public static void RegisterAll()
    {
        var builders = typeof(ExampleScenes).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            .Select(m => (method: m, scene: m.GetCustomAttribute<SceneAttribute>()))
            .Where(b => b.scene != null);
        foreach (var (method, scene) in builders)
            EngineHost.RegisterScene(scene.Name, () =>
            {
                // Invoke wraps a builder's exception in TargetInvocationException; capturing the
                // inner one and rethrowing it keeps its own type and stack trace.
                try { method.Invoke(null, null); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            });
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "client-example") return ClientExample.Run();
        ExampleScenes.RegisterAll();
        return EngineHost.Play(args.Length > 0 ? args[0] : ExampleScenes.FirstScene, Console.In, Console.Out);
    }
}
