using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the game's tests: a fresh persistent data folder (PlayerPrefs, device id), a reset engine
/// with every example scene registered, and the console (Debug.Log...) kept in Log.
/// </summary>
public abstract class EngineTestBase : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "obvotra-tests", Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Log = new StringWriter();

    protected EngineTestBase()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        EngineHost.Out = Log;
        NewRun();
    }

    /// <summary>The server stand-in, in-process on a free port, shared by the tests that play against it.</summary>
    protected static string ServerUrl => server.Value;
    static readonly Lazy<string> server = new Lazy<string>(() => { var url = FreeUrl(); ServerApp.Start(url.TrimEnd('/')); return url; });

    /// <summary>An address on this machine where nothing listens yet.</summary>
    protected static string FreeUrl()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    /// <summary>Starts the game again on the same data folder: prefs are read back from their file.</summary>
    protected static void NewRun()
    {
        EngineHost.Reset();
        ExampleScenes.RegisterAll();
    }

    /// <summary>What the player's `show` prints.</summary>
    protected static string Show()
    {
        var w = new StringWriter();
        EngineHost.Execute("show", w);
        return w.ToString();
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        EngineHost.Out = Console.Out;
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
