/*
 * Server-side spawn helpers. SpawnOther finds each connected client whose player's playerHwid
 * equals the given one and spawns an "Other/" prefab owned by it. Spawn instantiates the loaded
 * prefab at the given pose, spawns it with that owner, and sets _Color on the material of every
 * SkinnedMeshRenderer in it or its children.
 */
using Unity.Netcode;
using UnityEngine;

public static class Rpcs
{
    public static void SpawnOther(string prefabName, string playerHwid, Vector3 position, Quaternion rotation, Color32 color, bool destroyWithScene)
    {
        foreach (NetworkClient client in NetworkManager.Singleton.ConnectedClients.Values)
        {
            // Two clients with the same value each get their own copy.
            if (client.PlayerObject.GetComponent<Player>().playerHwid.Value == playerHwid)
            {
                Spawn("Other/" + prefabName, client.ClientId, position, rotation, color, destroyWithScene);
            }
        }
    }

    // the server spawns the prefab for that client, in the player's colour
    public static void Spawn(string path, ulong clientId, Vector3 position, Quaternion rotation, Color32 color, bool destroyWithScene)
    {
        GameObject spawned = Object.Instantiate(Resources.Load(path), position, rotation) as GameObject;
        spawned.GetComponent<NetworkObject>().SpawnWithOwnership(clientId, destroyWithScene);

        foreach (SkinnedMeshRenderer renderer in spawned.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            renderer.material.SetColor("_Color", color);
        }
    }
}
