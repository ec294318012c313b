/*
 * On Start it becomes the instance and, on the server alone, sets gameReady true for every reader.
 */
using Unity.Netcode;

public class GameStart : NetworkBehaviour
{
    public static GameStart instance;

    public NetworkVariable<bool> gameReady = new(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    private void Start()
    {
        instance = this;
        if (IsServer)
        {
            gameReady.Value = true;
        }
    }
}
