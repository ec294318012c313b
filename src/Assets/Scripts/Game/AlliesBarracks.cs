/*
 * A building whose production is counted: every prefab name maps to the single peacekeeperCount
 * counter.
 */
using Unity.Netcode;

public class AlliesBarracks : Building
{
    public NetworkVariable<int> peacekeeperCount = new(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    protected override NetworkVariable<int> Queue(string prefabName)
    {
        return peacekeeperCount;
    }
}
