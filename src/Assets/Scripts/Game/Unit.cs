/*
 * Units register with PlayerSelectionController once it exists, if owned here. Movement runs on
 * the server: MoveUnitServerRpc stores a destination, and Update steps toward it at speed units
 * per second until within 0.01, then clears moving and aMoveInProgress. SetAMoveServerRpc sets
 * aMove, and the next move consumes it to set aMoveInProgress. UseAbility starts placing the
 * building this unit deploys into; DoAbility spawns that building where it was placed, drops the
 * unit from both selection lists and despawns it.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;

public class Unit : NetworkBehaviour
{
    public NetworkVariable<bool> unitIsDead = new(false, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public bool aMoveInProgress;
    public bool friendlyFire;

    [Header("Settings")]
    [SerializeField] private float speed = 10f;
    [SerializeField] private string deployBuilding = "";

    private bool aMove;
    private bool moving;
    private Vector3 destination;

    private IEnumerator Start()
    {
        yield return new WaitUntil(() => PlayerSelectionController.instance != null);
        if (IsSpawned && IsOwner)
        {
            PlayerSelectionController.instance.avaliableUnits.Add(this);
        }
    }

    private void Update()
    {
        if (IsServer && moving)
        {
            // With speed 10 and a 0.1 s frame the unit moves 1 unit per frame; MoveTowards returns
            // the target itself when it is within a step, so the last step lands exactly.
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, destination) < 0.01f)
            {
                moving = false;
                aMoveInProgress = false;
            }
        }
    }

    public void SelectUnit(PlayerSelectionController controller)
    {
        controller.selectedUnits.Add(this);
    }

    public void DeselectUnit(PlayerSelectionController controller)
    {
        controller.selectedUnits.Remove(this);
    }

    [ServerRpc]
    public void MoveUnitServerRpc(Vector3 point)
    {
        destination = point;
        moving = true;
        // Only the first move after SetAMoveServerRpc(true) is marked in progress.
        if (aMove)
        {
            aMoveInProgress = true;
            aMove = false;
        }
    }

    [ServerRpc]
    public void SetAMoveServerRpc(bool state)
    {
        aMove = state;
    }

    public void ToggleFriendFire()
    {
        friendlyFire = !friendlyFire;
    }

    // places the building that this unit deploys into
    public void UseAbility()
    {
        if (deployBuilding != "")
        {
            PlayerBuildingController.instance.InitGhostFromUnit(deployBuilding, this);
        }
    }

    public void DoAbility(Vector3 position, Quaternion rotation)
    {
        Player owner = NetworkManager.Singleton.ConnectedClients[OwnerClientId].PlayerObject.GetComponent<Player>();
        // Loads "Buildings/" + deployBuilding, owned by this unit's owner and tinted in that
        // player's colour.
        Rpcs.Spawn("Buildings/" + deployBuilding, OwnerClientId, position, rotation, owner.playerColor.Value, false);

        // Removing the unit from both lists before the despawn keeps the controller from holding a
        // destroyed unit.
        PlayerSelectionController.instance.selectedUnits.Remove(this);
        PlayerSelectionController.instance.avaliableUnits.Remove(this);
        NetworkObject.Despawn();
    }
}
