/*
 * Maps the local player's hotkeys to commands on PlayerSelectionController's current selection. F
 * uses the first selected unit's ability or, with no units selected, the first selected
 * building's. A turns on attack-move for each selected unit through a server call, and F2 toggles
 * friendly fire on each.
 */
using Unity.Netcode;
using UnityEngine;

public class PlayerInputController : NetworkBehaviour
{
  private PlayerSelectionController controller;

  private void Update()
  {
    if (IsLocalPlayer)
    {
      if (controller == null)
      {
        controller = PlayerSelectionController.instance;
      }

      if (Input.GetKeyDown(KeyCode.F))
      {
        if (controller.selectedUnits.Count > 0)
        {
          controller.selectedUnits[0].UseAbility();
        }
        else if (controller.selectedBuildings.Count > 0)
        {
          controller.selectedBuildings[0].UseAbility();
        }
      }
      else if (Input.GetKeyDown(KeyCode.A))
      {
        // attack-move
        foreach (Unit unit in controller.selectedUnits)
        {
          unit.SetAMoveServerRpc(true);
        }
      }
      if (Input.GetKeyDown(KeyCode.F2))
      {
        foreach (Unit unit in controller.selectedUnits)
        {
          unit.ToggleFriendFire();
        }
      }
    }
  }
}
