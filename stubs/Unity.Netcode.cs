// Stand-in for Netcode for GameObjects (Unity.Netcode) in host mode only: this process is the server and its one client at once, and an RPC runs at once, in-process.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;
        private static NetworkManager singleton;
        // as in Netcode, there is none once its object is destroyed
        public static NetworkManager Singleton => singleton ? singleton : null;
        public NetworkConfig NetworkConfig = new();
        public Dictionary<ulong, NetworkClient> ConnectedClients = new();

        public bool IsServer { get; private set; }
        public bool IsHost => IsServer;
        public bool IsConnectedClient => IsServer;
        public ulong LocalClientId => ServerClientId;

        public bool StartHost()
        {
            // Singleton is set here only when hosting starts; Netcode sets it as soon as the
            // manager is enabled.
            singleton = this;
            IsServer = true;
            ConnectedClients[LocalClientId] = new NetworkClient { ClientId = LocalClientId };
            return true;
        }

        public void Shutdown()
        {
            IsServer = false;
            ConnectedClients.Clear();
        }
    }

    public class NetworkConfig
    {
        public NetworkTransport NetworkTransport = new();
    }

    public class NetworkTransport
    {
        /// <summary>The host's own client is in this process: its round trip takes no time.</summary>
        public ulong GetCurrentRtt(ulong clientId) => 0;
    }

    public class NetworkClient
    {
        public ulong ClientId;
        public NetworkObject PlayerObject;
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong OwnerClientId { get; private set; }
        public bool IsSpawned { get; private set; }
        public bool IsPlayerObject { get; private set; }

        public void SpawnWithOwnership(ulong clientId, bool destroyWithScene = false)
        {
            // There is no server check: any caller can spawn, while Netcode throws when a client
            // spawns an object.
            OwnerClientId = clientId;
            IsSpawned = true;
            if (!destroyWithScene)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        public void SpawnAsPlayerObject(ulong clientId)
        {
            SpawnWithOwnership(clientId);
            IsPlayerObject = true;
            NetworkManager.Singleton.ConnectedClients[clientId].PlayerObject = this;
        }

        public void Despawn() => Destroy(gameObject);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkObject NetworkObject => GetComponent<NetworkObject>();
        public ulong OwnerClientId => NetworkObject ? NetworkObject.OwnerClientId : NetworkManager.ServerClientId;
        public bool IsSpawned => NetworkObject && NetworkObject.IsSpawned;
        public bool IsServer => NetworkManager.Singleton && NetworkManager.Singleton.IsServer;
        public bool IsHost => NetworkManager.Singleton && NetworkManager.Singleton.IsHost;
        public bool IsOwner => NetworkManager.Singleton && OwnerClientId == NetworkManager.Singleton.LocalClientId;
        public bool IsLocalPlayer => IsOwner && NetworkObject && NetworkObject.IsPlayerObject;
    }

    public enum NetworkVariableReadPermission
    {
        Everyone
    }

    public enum NetworkVariableWritePermission
    {
        Server
    }

    public class NetworkVariable<T>
    {
        private T value;

        public NetworkVariable(T value, NetworkVariableReadPermission readPerm, NetworkVariableWritePermission writePerm) => this.value = value;

        /// <summary>Only the server writes (the one write permission that the code names).</summary>
        public T Value
        {
            get => value;
            set => this.value = NetworkManager.Singleton && !NetworkManager.Singleton.IsServer ? throw new InvalidOperationException("Client is not allowed to write to this NetworkVariable") : value;
        }
    }

    /// <summary>
    /// These attributes carry no rule here, so a ServerRpc runs without any ownership check; in
    /// Netcode a ServerRpc by default requires the calling client to own the object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }
}
