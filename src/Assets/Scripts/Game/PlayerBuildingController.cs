/*
 * Drives building placement for the local player. InitGhost or InitGhostFromUnit creates a tinted
 * preview object from Resources and sets buildMode, which also keeps PlayerSelectionController
 * from handling clicks. Update keeps the preview on PlayerCamera's terrain hit point, turns it
 * while the left button is held, and on release either passes the pose to the stored unit's
 * DoAbility or asks for a network spawn by prefab name. CancelPlacement ends each placement,
 * whether it was placed or cancelled with the right button, and clears all placement state so a
 * new ghost can start.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

public class PlayerBuildingController : NetworkBehaviour
{
    /// <summary>
    /// Set by Start to the local player's copy, so other scripts reach this player's controller
    /// through it.
    /// </summary>
    public static PlayerBuildingController instance;

    /// <summary>
    /// True from a successful Init call until CancelPlacement; while it is true, further Init calls
    /// are ignored.
    /// </summary>
    public bool buildMode;
    /// <summary>
    /// Placement on button release happens only while this is true; when it is false the rotate
    /// lock is also dropped each frame.
    /// </summary>
    public bool canPlace = true;
    /// <summary>
    /// Set while the left button is held, so the ghost stops following the cursor and only turns in
    /// place.
    /// </summary>
    private bool rotate;

    public GameObject buildingGhost;
    /// <summary>
    /// Set only by InitGhostFromUnit; when present, the placement goes to its ability instead of a
    /// direct spawn.
    /// </summary>
    private Unit unit;

    private Vector3 placedPosition;
    private Quaternion placedRotation;

    /// <summary>
    /// Resource name used for the spawn call; InitGhostFromUnit does not set it, so that path
    /// relies on the unit instead.
    /// </summary>
    private string prefabName;

    private IEnumerator Start()
    {
        // Polls every 0.1 s for up to 15 s (about 150 checks) until ownership is known, then
        // registers as instance; if this object never becomes the local player, instance is left
        // untouched.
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
            if (current >= maxTime)
            {
                loop = false;
            }
        }
    }

    void Update()
    {
        if (IsLocalPlayer)
        {
            if (buildingGhost != null)
            {
                // Skips the whole frame while the cursor is over UI, so clicks on panels neither
                // move, turn nor place the ghost.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    // Shows the build radius circle of each known building for as long as a ghost
                    // is active; CancelPlacement hides them again.
                    foreach (Building building in PlayerSelectionController.instance.avaliableBuildings)
                    {
                        BuildRadius radius = building.GetComponent<BuildRadius>();
                        if (radius)
                        {
                            radius.displayCircle = true;
                        }
                    }

                    if (!rotate)
                    {
                        buildingGhost.transform.position = PlayerCamera.instance.terrainHitPoint;
                    }

                    // GetKey is already true on the press frame, so the first frame of a click
                    // enters rotation mode; the release frame then falls through to the GetKeyUp
                    // branch.
                    if (Input.GetKey(KeyCode.Mouse0))
                    {
                        rotate = true;
                        // Direction from the cursor to the ghost; the 10000 max step makes
                        // RotateTowards snap fully onto it, and the 180 degree turn below makes
                        // the ghost face the cursor instead.
                        Vector3 mouseDir = buildingGhost.transform.position - PlayerCamera.instance.terrainHitPoint;
                        Quaternion lookRotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, mouseDir, Time.deltaTime * 10000, 0f));
                        lookRotation *= Quaternion.Euler(0, -180, 0);
                        // Zeroing x and z leaves only a turn about the vertical axis.
                        buildingGhost.transform.rotation = new Quaternion(0, lookRotation.y, 0, lookRotation.w);
                        // Returning here skips the canPlace check below, so the rotate lock holds
                        // for as long as the button is down.
                        return;
                    }
                    else if (Input.GetKeyUp(KeyCode.Mouse0) && canPlace)
                    {
                        placedPosition = buildingGhost.transform.position;
                        placedRotation = buildingGhost.transform.rotation;

                        // Unit-started placements go through the unit; others spawn the prefab for
                        // this player's hwid and colour and then call BuildingPlaced(0) on the
                        // production tab.
                        if (unit != null)
                        {
                            unit.DoAbility(placedPosition, placedRotation);
                        }
                        else
                        {
                            Rpcs.SpawnOther(prefabName, Player.instance.playerHwid.Value, placedPosition, placedRotation, Player.instance.playerColor.Value, false);
                            Player.instance.productionTab.BuildingPlaced(0);
                        }

                        // Runs after either path, so the ghost is removed and a new placement can
                        // begin.
                        CancelPlacement();
                        return;
                    }
                    else if (Input.GetKeyDown(KeyCode.Mouse1))
                    {
                        CancelPlacement();
                        return;
                    }

                    // Reached only when no button event returned above; a blocked spot releases
                    // any rotation so the ghost follows the cursor again.
                    if (!canPlace)
                    {
                        rotate = false;
                    }
                }
            }
        }
    }

    public void InitGhost(string prefabName)
    {
        if (!buildMode)
        {
            // Loaded from the Other folder; the name is kept for the spawn call on placement.
            buildingGhost = Instantiate(Resources.Load("Other/" + prefabName)) as GameObject;
            this.prefabName = prefabName;

            SkinnedMeshRenderer[] renderers = buildingGhost.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in renderers)
            {
                // Tints each skinned mesh with the player's colour through its material instance.
                renderer.material.SetColor("_Color", Player.instance.playerColor.Value);
            }

            // On the host the ghost's colliders are turned off and its NavMeshObstacles destroyed,
            // so the preview neither collides nor carves the navigation mesh;
            // GetComponentsInChildren also returns the root's own components.
            if (IsHost)
            {
                Collider[] cols = buildingGhost.GetComponents<Collider>();
                foreach (Collider col in cols)
                {
                    col.enabled = false;
                }

                Collider[] colsChildren = buildingGhost.GetComponentsInChildren<Collider>();
                foreach (Collider col in colsChildren)
                {
                    col.enabled = false;
                }

                NavMeshObstacle[] obs = buildingGhost.GetComponents<NavMeshObstacle>();
                foreach (NavMeshObstacle ob in obs)
                {
                    Destroy(ob);
                }

                NavMeshObstacle[] obsChildren = buildingGhost.GetComponentsInChildren<NavMeshObstacle>();
                foreach (NavMeshObstacle ob in obsChildren)
                {
                    Destroy(ob);
                }
            }

            buildMode = true;
        }
    }

    public void InitGhostFromUnit(string prefabName, Unit unit)
    {
        if (!buildMode)
        {
            // Same setup as InitGhost, but loaded from the Buildings folder and bound to the unit,
            // whose ability receives the final pose.
            buildingGhost = Instantiate(Resources.Load("Buildings/" + prefabName)) as GameObject;

            SkinnedMeshRenderer[] renderers = buildingGhost.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in renderers)
            {
                renderer.material.SetColor("_Color", Player.instance.playerColor.Value);
            }

            if (IsHost)
            {
                Collider[] cols = buildingGhost.GetComponents<Collider>();
                foreach (Collider col in cols)
                {
                    col.enabled = false;
                }

                Collider[] colsChildren = buildingGhost.GetComponentsInChildren<Collider>();
                foreach (Collider col in colsChildren)
                {
                    col.enabled = false;
                }

                NavMeshObstacle[] obs = buildingGhost.GetComponents<NavMeshObstacle>();
                foreach (NavMeshObstacle ob in obs)
                {
                    Destroy(ob);
                }

                NavMeshObstacle[] obsChildren = buildingGhost.GetComponentsInChildren<NavMeshObstacle>();
                foreach (NavMeshObstacle ob in obsChildren)
                {
                    Destroy(ob);
                }
            }

            this.unit = unit;
            buildMode = true;
        }
    }

    public void CancelPlacement()
    {
        // Hides the radius circles that Update turned on.
        foreach (Building building in PlayerSelectionController.instance.avaliableBuildings)
        {
            BuildRadius radius = building.GetComponent<BuildRadius>();
            if (radius)
            {
                radius.displayCircle = false;
            }
        }

        // Unity destroys the object at the end of the frame, and the reference is nulled now so
        // that Update stops driving it at once.
        Destroy(buildingGhost);
        buildingGhost = null;
        rotate = false;
        buildMode = false;
        unit = null;
        // Clearing the unit and the name means the next Init starts from a clean state.
        prefabName = "";
    }
}
