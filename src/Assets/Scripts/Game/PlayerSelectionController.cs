/*
 * Handles the local player's mouse selection and orders. Update runs HandleInput only for the
 * owner, or always when there is no network manager. HandleInput does nothing while a LobbyManager
 * exists, PlayerBuildingController is missing, or a building ghost is active. Otherwise it picks
 * one branch per frame: holding both buttons shows a formation preview, a right-click sends the
 * selected units to the clicked ground, and the left button drags a screen-space box whose bounds
 * pick units on release. A click on a Building selects that building and empties the box.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerSelectionController : NetworkBehaviour
{
    public static PlayerSelectionController instance;
    [Header("Unit Data")]
    public List<Unit> avaliableUnits = new List<Unit>();
    public List<Unit> selectedUnits = new List<Unit>();

    [Header("Building Data")]
    public List<Building> avaliableBuildings = new List<Building>();
    public List<Building> selectedBuildings = new List<Building>();

    public List<Building> productionBuildings = new List<Building>();
    public List<Building> infantryBuildings = new List<Building>();
    public List<Building> vehicleBuildings = new List<Building>();
    public List<Building> airBuildings = new List<Building>();
    public List<Building> navalBuildings = new List<Building>();

    [Header("References")]
    [SerializeField] private FormationsController formations;
    [SerializeField] private RectTransform selectionBox;

    [Header("Other Data")]
    [SerializeField] private LayerMask terrainMask;

    private Vector2 mouseStartPosition;
    private Vector3 hitPoint;

    /// <summary>
    /// Screen-space rectangle of the last drag; an empty Bounds after a building click makes the
    /// release select no units.
    /// </summary>
    private Bounds bounds;

    private float width;
    private float height;
    public Building selectedBuilding;

    /// <summary>
    /// Same polling as the other player controllers: every 0.1 s for up to 15 s, until this copy is
    /// known to be the local player.
    /// </summary>
    private IEnumerator Start()
    {
        bool loop = true;
        float current = 0;
        int maxTime = 15;

        while(loop)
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

    private void Update()
    {
        if (NetworkManager.Singleton != null)
        {
          // Connected clients and the host handle input only on their own player object.
          if (NetworkManager.Singleton.IsConnectedClient || IsHost)
          {
            if (!IsLocalPlayer)
            {
              return;
            }

            HandleInput();
          }
        }
        else
        {
          HandleInput();
        }
    }

    private void HandleInput()
    {
        if (LobbyManager.instance != null)
        {
            return;
        }

        if (PlayerBuildingController.instance == null)
        {
            return;
        }
        if (PlayerBuildingController.instance.buildMode)
        {
            return;
        }

        // Checked first, so holding both buttons never starts a box or a move order; the box is
        // hidden and the formation ghost follows the cursor on terrain.
        if (Input.GetKey(KeyCode.Mouse0) && Input.GetKey(KeyCode.Mouse1) && selectedUnits.Count > 0)
        {
            // formations
            selectionBox.sizeDelta = Vector2.zero;
            selectionBox.gameObject.SetActive(false);

            if (Physics.Raycast(PlayerCamera.instance.playerCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, terrainMask))
            {
                hitPoint = hit.point;
                formations.GhostFormation(hit.point);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Mouse1) && selectedUnits.Count > 0)
        {
            // pathing
            if (Physics.Raycast(PlayerCamera.instance.playerCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, terrainMask))
            {
                hitPoint = hit.point;

                // send to server
                foreach (Unit currentUnit in selectedUnits)
                {
                    // Clears attack-move so that a plain right-click is an ordinary move; each
                    // unit is sent the same point.
                    currentUnit.aMoveInProgress = false;
                    currentUnit.MoveUnitServerRpc(hit.point);
                }
            }
        }
        else if (!Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse1))
        {
            // selection data

            if (Input.GetKey(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1))
            {
                // The box is shown only while the cursor is not over UI; the deselection and
                // building test below still run.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    selectionBox.gameObject.SetActive(true);
                }

                // deselect other units
                if (selectedUnits.Count > 0)
                {
                    // Each frame the left button is held, the current selection is cleared, so a
                    // new drag replaces the selection rather than adding to it.
                    DeselectAllUnits();
                }

                if (selectedBuildings.Count > 0)
                {
                    DeselectAllBuildings();
                    selectedBuilding = null;
                }

                // test for production building selection
                if (Physics.Raycast(PlayerCamera.instance.playerCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                {
                    if (hit.collider.gameObject != null)
                    {
                        selectedBuilding = hit.collider.gameObject.GetComponent<Building>();
                        if (selectedBuilding != null)
                        {
                            selectedBuilding.SelectBuilding();
                            bounds = new Bounds();
                            return;
                        }
                    }
                }

                // mouseStartPosition comes from the last frame with no button down, so width and
                // height are signed. For a start of (100,100) and a cursor at (60,160), width is
                // -40 and height is 60, giving a centre of (80,130) and a size of (40,60).
                width = Input.mousePosition.x - mouseStartPosition.x;
                height = Input.mousePosition.y - mouseStartPosition.y;

                // draw the changing rect
                selectionBox.anchoredPosition = mouseStartPosition + new Vector2(width / 2, height / 2);
                selectionBox.sizeDelta = new Vector2(Mathf.Abs(width), Mathf.Abs(height));
                // The bounds reuse that rectangle; in the example they are min (60,100) and max
                // (100,160).
                bounds = new Bounds(selectionBox.anchoredPosition, selectionBox.sizeDelta);
            }
            else if (Input.GetKeyUp(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1))
            {
                // On the release frame, each living unit whose screen position lies inside the box
                // and is not yet selected is selected for this player.
                foreach (Unit unit in avaliableUnits)
                {
                  if (!unit.unitIsDead.Value)
                  {
                      if (UnitIsInSelectionBox(PlayerCamera.instance.playerCamera.WorldToScreenPoint(unit.transform.position), bounds) && !selectedUnits.Contains(unit))
                      {
                        unit.SelectUnit(instance);
                      }
                  }
                }

                // reset selection box
                selectionBox.sizeDelta = Vector2.zero;
                selectionBox.gameObject.SetActive(false);
            }
            else
            {
                // With no button held, the anchor keeps tracking the cursor, so the next drag
                // starts at its last idle position.
                mouseStartPosition = Input.mousePosition;
                selectionBox.gameObject.SetActive(false);
            }
        }



    }

    private void DeselectAllUnits()
    {
        // Walks a copy, so the deselect calls can change selectedUnits without breaking the
        // enumeration.
        List<Unit> newList = new List<Unit>();
        foreach (Unit unit in selectedUnits)
        {
            newList.Add(unit);
        }

        foreach (Unit unit in newList)
        {
            unit.DeselectUnit(instance);
        }
    }

    private void DeselectAllBuildings()
    {
        // Walks a copy for the same reason, since the deselect calls may change selectedBuildings.
        List<Building> newList = new List<Building>();
        foreach (Building building in selectedBuildings)
        {
            newList.Add(building);
        }

        foreach (Building building in newList)
        {
            building.DeselectBuilding();
        }
    }

    private bool UnitIsInSelectionBox(Vector2 position, Bounds bounds)
    {
        // The comparisons are strict, so a point on the edge is outside and a zero-size box
        // contains nothing; the depth from WorldToScreenPoint is dropped in the conversion to
        // Vector2.
        return position.x > bounds.min.x && position.x < bounds.max.x && position.y > bounds.min.y && position.y < bounds.max.y;
    }
}
