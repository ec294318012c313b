/*
 * Shows a status overlay that stays loaded across scene changes. It displays the build version,
 * the local FPS, ping and RPC ping read from the local Player, and the server FPS from the game
 * manager, each tinted red, yellow or green. One color field is reused, and each metric overwrites
 * it before its own text is built.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;

public class UI_CarryOverHUD : NetworkBehaviour
{
    [Header("References")]
    [SerializeField] TextMeshProUGUI versionT;
    [SerializeField] TextMeshProUGUI fpsT, serverFPST, pingT, rpcPingT;
    [SerializeField] string versionExtra;

    string color = "";

    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // Shows the application version followed by the engine version and the versionExtra set in
        // the inspector.
        versionT.text = $"{Application.version} [{Application.unityVersion} - {versionExtra}]";
    }

    // Update is called once per frame
    void Update()
    {
        if(Player.instance != null)
        {
            //fps
            float fps = Player.instance.fps;
            // Higher is better here: 30 or less is red, 45 is yellow, and 60 or more is green.
            if (fps <= 30)
            {
                color = "#FF0000";
            }
            else if (fps > 30 && fps < 60)
            {
                color = "#FFFF00";
            }
            else if (fps >= 60)
            {
                color = "#00FF00";
            }
            fpsT.text = $"FPS: <color={color}>{fps}</color>";

            //ping
            float ping = Player.instance.ping;
            // For latency lower is better: 100 ms or less is green, up to 200 is yellow, and
            // anything above that is red.
            if (ping <= 100)
            {
                color = "#00FF00";
            }
            else if (ping > 100 && ping <= 200)
            {
                color = "#FFFF00";
            }
            else if (ping > 200)
            {
                color = "#FF0000";
            }
            pingT.text = $"Ping: <color={color}>{ping}</color>ms";

            //rpc ping
            float rounded = Mathf.Round(Player.instance.rpcPing);
            if (rounded <= 100)
            {
                color = "#00FF00";
            }
            else if (rounded > 100 && rounded <= 200)
            {
                color = "#FFFF00";
            }
            else if (rounded > 200)
            {
                color = "#FF0000";
            }
            rpcPingT.text = $"RPC Ping: <color={color}>{rounded}</color>ms";
        }

        if (GameMultiplayerManager.instance != null)
        {
            float serverFPS = GameMultiplayerManager.instance.serverFps.Value;
            // Server thresholds are 30 and 55, while the text always shows the value out of 60.
            if (serverFPS <= 30)
            {
                color = "#FF0000";
            }
            else if (serverFPS > 30 && serverFPS < 55)
            {
                color = "#FFFF00";
            }
            else if (serverFPS >= 55)
            {
                color = "#00FF00";
            }
            serverFPST.text = $"Server FPS: <color={color}>{serverFPS}</color>/60";
        }
        else
        {
            serverFPST.text = $"Server FPS: Not currently in a game.";
        }

    }
}
