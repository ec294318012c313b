/*
 * In Start the player object polls every 0.1 s, for up to 15 s, until it is the local player, and
 * then sets Player.instance. Each frame the local player records its fps and the transport's
 * round-trip time to the server. It also sends the current time through PingServerRpc, which
 * echoes it back by PingClientRpc, and there the owner turns the difference into rpcPing.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;

public class Player : NetworkBehaviour
{
    public static Player instance;

    public NetworkVariable<NetworkString> playerHwid = new(default(NetworkString), NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<Color32> playerColor = new(new Color32(0, 0, 0, 0), NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    [Header("References")]
    public UI_ProductionTab productionTab;

    [Header("Stats")]
    public float fps;
    public float ping;
    public float rpcPing;

    private IEnumerator Start()
    {
        bool loop = true;
        float current = 0;
        int maxTime = 15;

        while (loop)
        {
            if (IsLocalPlayer)
            {
                instance = this;
                loop = false;
            }
            yield return new WaitForSeconds(0.1f);
            current += 0.1f;
            // After about 150 polls a non-local object stops, without setting instance.
            if (current >= maxTime)
            {
                loop = false;
            }
        }
    }

    private void Update()
    {
        if (IsLocalPlayer)
        {
            fps = Mathf.Round(1f / Time.deltaTime);
            ping = NetworkManager.Singleton.NetworkConfig.NetworkTransport.GetCurrentRtt(NetworkManager.ServerClientId);
            PingServerRpc(Time.realtimeSinceStartup);
        }
    }

    [ServerRpc]
    private void PingServerRpc(float sentTime)
    {
        PingClientRpc(sentTime);
    }

    [ClientRpc]
    private void PingClientRpc(float sentTime)
    {
        if (IsOwner)
        {
            // Example: sent at 10.000 s and back at 10.050 s gives 50 ms.
            rpcPing = (Time.realtimeSinceStartup - sentTime) * 1000f;
        }
    }
}
