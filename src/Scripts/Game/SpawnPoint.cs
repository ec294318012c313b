using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Marks a spawn location. Its networked state (whether it is taken, plus the hwid and color of its
/// player) is written only by the server and read by everyone. In the editor it draws a red sphere
/// of radius 5 and a yellow ray 5 units forward.
/// </summary>
public class SpawnPoint : NetworkBehaviour
{
    public NetworkVariable<bool> spawnTaken = new(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public NetworkVariable<NetworkString> playerHwid = new(default(NetworkString), NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public NetworkVariable<Color32> playerColor = new(new Color32(0, 0, 0, 0), NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, 5);

        Gizmos.color = Color.yellow;
        Vector3 forward = transform.TransformDirection(Vector3.forward) * 5;
        Gizmos.DrawRay(transform.position, forward);
    }
}
