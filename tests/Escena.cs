/*
 * Gives each test a fresh player. The constructor clears the engine and the notification manager
 * and points PlayerPrefs at a new temp file. Dispose stops any server and deletes that file, and
 * the helpers load the app scene, sign in and find objects by name. EngineHost, Manager and
 * PlayerPrefs are all reached statically, so tests are made to run one at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the player: an empty scene, PlayerPrefs in a temp file, and where asked the server on a free port.</summary>
public abstract class Escena : IDisposable
{
    protected Servidor server;
    protected ScriptManager sm;

    protected Escena()
    {
        EngineHost.Reset();
        Manager.Reset();
        // A new GUID per test keeps stored values from leaking between tests. Load leaves this
        // path alone, so repeated Loads within one test share the same prefs.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    }

    public void Dispose()
    {
        server?.Stop();
        File.Delete(PlayerPrefs.FilePath);
    }

    protected void StartServer()
    {
        // Port 0 lets the OS choose a free port, which is read back and released before the server
        // binds it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new Servidor(port, Path.Combine(AppContext.BaseDirectory, "users.json"));
        server.Start();
    }

    /// <summary>Builds and loads the app's scene, as a start of the player does.</summary>
    protected void Load()
    {
        EngineHost.Reset();
        // Without StartServer, the scene gets a fixed loopback URL instead of the server's own.
        sm = AppScene.Build(server == null ? "http://127.0.0.1:9/api/GetIP" : server.BaseUrl + "/api/GetIP");
        EngineHost.Load();
        Run();
    }

    protected void SignedIn(string email = "ana@empresa.example", string pwd = "clave123")
    {
        StartServer();
        // Setting Privacy to 1 skips the first-start privacy screen.
        PlayerPrefs.SetInt("Privacy", 1);
        Load();
        SignIn(email, pwd);
    }

    protected void SignIn(string email, string pwd)
    {
        Get<InputField>("LoginInput").text = email;
        Get<InputField>("PasswordInput").text = pwd;
        sm.LoginFase();
        Run();
    }

    protected static void Run()
    {
        EngineHost.RunUntilIdle(30);
    }

    protected static T Get<T>(string name)
    {
        // Throws NullReferenceException when no object has that name.
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string Texto(string name)
    {
        return Get<Text>(name).text;
    }
}
