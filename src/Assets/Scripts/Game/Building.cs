/*
 * Runs production on the server. StartProduction records the prefab, the time and the tab, and
 * Update counts timeLeftToBuild down by the frame time while building and not on hold. At zero, a
 * building whose Queue gives null marks itself ready and tells its owner's production tab through
 * CompletedClientRpc. One with a counter spawns one unit beside itself, lowers the count, and then
 * either restarts the timer or clears all state through CancelProduction. Owned buildings register
 * with PlayerSelectionController once it exists, and selecting one opens the infantry tab for
 * AlliesBarracks and the production tab otherwise.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;

public class Building : NetworkBehaviour
{
    public NetworkVariable<bool> isReady = new(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> onHold = new(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<bool> currentlyBuilding = new(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<NetworkString> producingPrefab = new(default(NetworkString), NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);
    public NetworkVariable<float> timeLeftToBuild = new(0, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    /// <summary>
    /// Kept from StartProduction so that each later unit of a queue takes the same time.
    /// </summary>
    private float buildTime;
    private int tabIndex;

    private IEnumerator Start()
    {
        // Waits frame by frame until the selection controller exists, so an owned building made
        // before it is still registered.
        yield return new WaitUntil(() => PlayerSelectionController.instance != null);
        if (IsSpawned && IsOwner)
        {
            PlayerSelectionController.instance.avaliableBuildings.Add(this);
        }
    }

    private void Update()
    {
        if (!IsServer || !currentlyBuilding.Value || onHold.Value)
        {
            return;
        }

        // Clamped at zero: with 0.3 s left and a 0.5 s frame the time becomes 0, and completion
        // runs in this same frame.
        timeLeftToBuild.Value = Mathf.Max(0, timeLeftToBuild.Value - Time.deltaTime);
        if (timeLeftToBuild.Value > 0)
        {
            return;
        }

        NetworkVariable<int> queue = Queue(producingPrefab.Value);
        if (queue == null)
        {
            currentlyBuilding.Value = false;
            isReady.Value = true;
            CompletedClientRpc(tabIndex);
            return;
        }

        // a queued unit is done: it comes out beside the building, for its owner
        Player owner = NetworkManager.Singleton.ConnectedClients[OwnerClientId].PlayerObject.GetComponent<Player>();
        Rpcs.Spawn("Other/" + producingPrefab.Value, OwnerClientId, transform.position + transform.TransformDirection(Vector3.right) * 8, transform.rotation, owner.playerColor.Value, false);
        // Example: with 3 queued, a spawn leaves 2 and a fresh buildTime; at 1, the spawn leaves 0
        // and CancelProduction(false, ...) resets everything.
        queue.Value--;
        if (queue.Value > 0)
        {
            timeLeftToBuild.Value = buildTime;
        }
        else
        {
            CancelProduction(false, "", 0);
        }
    }

    // the count of the prefab queued here, or null where it is built one at a time
    protected virtual NetworkVariable<int> Queue(string prefabName)
    {
        return null;
    }

    public void StartProduction(ulong clientId, string prefabName, float time, int tabIndex)
    {
        producingPrefab.Value = prefabName;
        timeLeftToBuild.Value = time;
        buildTime = time;
        this.tabIndex = tabIndex;
        onHold.Value = false;
        isReady.Value = false;
        currentlyBuilding.Value = true;
    }

    public void StartProductionQueue(ulong clientId, string prefabName, float time, int count)
    {
        Queue(prefabName).Value += count;
        if (!currentlyBuilding.Value)
        {
            // Only an idle building starts; orders during production just add to the count, and
            // the tabIndex already stored is passed on.
            StartProduction(clientId, prefabName, time, tabIndex);
        }
    }

    public void CancelProduction(bool queue, string prefabName, int count)
    {
        if (queue)
        {
            NetworkVariable<int> queued = Queue(prefabName);
            // Floored at zero: 2 queued minus 5 gives 0, which falls through to the full reset,
            // while any units left keep the current one building.
            queued.Value = (int)Mathf.Max(0, queued.Value - count);
            if (queued.Value > 0)
            {
                return;
            }
        }

        currentlyBuilding.Value = false;
        onHold.Value = false;
        isReady.Value = false;
        timeLeftToBuild.Value = 0;
        producingPrefab.Value = "";
    }

    [ServerRpc]
    public void SetOnHoldStateServerRpc(bool state)
    {
        onHold.Value = state;
    }

    [ServerRpc]
    public void SetReadyStateServerRpc(bool state)
    {
        isReady.Value = state;
    }

    [ClientRpc]
    private void CompletedClientRpc(int tabIndex)
    {
        if (IsOwner)
        {
            // Player.instance is the local player, and only the owning client updates its tab.
            Player.instance.productionTab.Completed(tabIndex);
        }
    }

    public void SelectBuilding()
    {
        PlayerSelectionController.instance.selectedBuildings.Add(this);
        Player.instance.productionTab.CloseAllUI();

        if (this is AlliesBarracks)
        {
            Player.instance.productionTab.AlliesInfantryTab(this);
        }
        else
        {
            Player.instance.productionTab.AlliesProductionTab(this);
        }
    }

    public void DeselectBuilding()
    {
        PlayerSelectionController.instance.selectedBuildings.Remove(this);
    }

    // holds or resumes its production
    public void UseAbility()
    {
        if (currentlyBuilding.Value)
        {
            SetOnHoldStateServerRpc(!onHold.Value);
        }
    }
}
