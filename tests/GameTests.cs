using System.Buffers.Binary;
using System.IO.Compression;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests : SceneTest
{
    private static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void CameraPansOnceTheMatchIsReadyWithinItsLimits()
    {
        Transform camera = PlayerCamera.instance.transform;
        GameStart.instance.gameReady.Value = false;
        Run("UpArrow 640 360");
        Assert.Equal(-40f, camera.position.z);

        GameStart.instance.gameReady.Value = true;
        Wait(1, "UpArrow 640 360");
        Assert.Equal(-20f, camera.position.z, 3);
        Wait(0.5f, "1275 360");
        Assert.Equal(10f, camera.position.x, 3);
        Run("F1 1275 360", "1275 360");
        Assert.Equal(10f, camera.position.x, 3);

        Run("640 360 1", "640 360 1");
        Assert.Equal(100f, camera.position.y);
        Run("640 360 -10");
        Assert.Equal(20f, camera.position.y);
        Host.Set(PlayerCamera.instance, "panLimit", new Vector2(5, 5));
        Run("640 360");
        Assert.Equal(new Vector3(5, 20, -5), camera.position);

        Assert.Equal(0f, PlayerCamera.instance.terrainHitPoint.y);
        Assert.NotEqual(Vector3.zero, PlayerCamera.instance.terrainHitPoint);
        Find("Terrain").SetActive(false);
        Run("640 360");
        Assert.Equal(Vector3.zero, PlayerCamera.instance.terrainHitPoint);

        // offline, with no network manager, the camera still becomes the player's
        Host.Reset();
        PlayerCamera offline = new GameObject("Offline Camera").AddComponent<PlayerCamera>();
        offline.playerCamera = offline.gameObject.AddComponent<Camera>();
        Run("640 360");
        Assert.Same(offline, PlayerCamera.instance);
    }

    [Fact]
    public void HudShowsTheVersionAndEachRateColouredByItsThresholds()
    {
        Assert.Equal("0.1 [stand-in - example]", Text("versionT"));
        Assert.Equal("FPS: <color=#00FF00>60</color>", Text("fpsT"));
        Assert.Equal("Ping: <color=#00FF00>0</color>ms", Text("pingT"));
        Assert.Equal("RPC Ping: <color=#00FF00>0</color>ms", Text("rpcPingT"));
        Assert.Equal("Server FPS: <color=#00FF00>60</color>/60", Text("serverFPST"));

        foreach ((float fps, string colour, string serverColour) in new[] { (57f, "FFFF00", "00FF00"), (45f, "FFFF00", "FFFF00"), (30f, "FF0000", "FF0000") })
        {
            Time.deltaTime = 1 / fps;
            Run("", "");
            Assert.Equal($"FPS: <color=#{colour}>{fps}</color>", Text("fpsT"));
            Assert.Equal($"Server FPS: <color=#{serverColour}>{fps}</color>/60", Text("serverFPST"));
        }

        UnityEngine.Object.Destroy(Find("GameMultiplayerManager"));
        Run("");
        Assert.Equal("Server FPS: Not currently in a game.", Text("serverFPST"));
    }

    [Fact]
    public void SendClientKeepsTheMapAndPortAndLoadsTheMapOnceDisconnected()
    {
        GameObject carrier = new("Game Start Data");
        carrier.AddComponent<GameStartData>();
        SendClientToGame sender = carrier.AddComponent<SendClientToGame>();
        Run("");
        sender.SendClient("Map01", 7777);
        Assert.False(NetworkManager.Singleton.IsConnectedClient);
        Run("");
        Assert.Equal(("Map01", (ushort)7777), (GameStartData.instance.mapName, GameStartData.instance.port));
        Assert.Equal("Map01", SceneManager.GetActiveScene().name);
        Assert.Null(Find("Terrain"));
        Assert.NotNull(Find("Game Start Data"));
    }

    [Fact]
    public void ScreenshotWritesAPngOfTheCamerasRender()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Screenshot screenshot = new GameObject("Screenshot").AddComponent<Screenshot>();
        Host.Set(screenshot, "camera", PlayerCamera.instance.playerCamera);
        Host.Set(screenshot, "width", 4);
        Host.Set(screenshot, "height", 2);
        screenshot.TakeScreenshot();

        byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Screenshots", "Screenshot.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[..8]);
        Assert.Equal((4, 2), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
        MemoryStream rows = new();
        new ZLibStream(new MemoryStream(png, 41, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(33))), CompressionMode.Decompress).CopyTo(rows);
        Color32 background = PlayerCamera.instance.playerCamera.backgroundColor;
        Assert.Equal(2 * (1 + 4 * 3), rows.Length);
        Assert.Equal(new[] { background.r, background.g, background.b }, rows.ToArray()[1..4]);
    }

    [Fact]
    public void ClickHandlerLogsTheButtonClicked()
    {
        GameObject button = new("Click Test");
        RectTransform rect = button.AddComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(100, 100);
        rect.sizeDelta = new Vector2(50, 50);
        button.AddComponent<Image>();
        button.AddComponent<ClickHandlerTest>();
        TextWriter console = Console.Out;
        StringWriter log = new();
        Console.SetOut(log);
        Run("Mouse0 100 100", "100 100", "Mouse2 100 100", "100 100", "Mouse1 100 100", "100 100");
        Console.SetOut(console);
        Assert.Equal("Click\nLeft click\nClick\nMiddle click\nClick\nRight click\n", log.ToString());
    }
}
