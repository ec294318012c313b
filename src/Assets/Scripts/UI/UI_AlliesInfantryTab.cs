/*
 * Runs the infantry panel of a barracks. Each frame it shows how many peacekeepers the barracks
 * has and how far the current one is built, and it turns mouse clicks over the panel into queue,
 * hold and cancel requests. Update does nothing until InitUI has handed it a building. A left
 * click resumes a held queue or queues one peacekeeper. A right click puts the queue on hold, and
 * a right click while it is held cancels a peacekeeper if the click lands on that button.
 */
using System.Collections.Generic;
using TMPro;
using Unity.Netcode;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.RainMaker;
using UnityEngine.TextCore.Text;

public class UI_AlliesInfantryTab : MonoBehaviour
{

    [Header("GameObject References")]
    [SerializeField] GameObject alliesPeacekeeper;

    [Header("Image References")]
    [SerializeField] Image alliesPeacekeeperImage;

    [Header("Timer Panel References")]
    [SerializeField] Image alliesPeacekeeperTimer;

    [Header("Text References")]
    [SerializeField] TextMeshProUGUI alliesPeacekeeperText;

    [Header("Settings")]
    [SerializeField] bool enableAlliesPeacekeeper = true;

    /// <summary>
    /// Set by InitUI; while this is null, Update does nothing.
    /// </summary>
    Building building;
    /// <summary>
    /// Set by InitUI only when the building is an AlliesBarracks; Update reads its networked count
    /// and producing name.
    /// </summary>
    AlliesBarracks alliesBarracks;
    bool overUIObject;
    List<GameObject> uiObjects = new();

    void Start()
    {
        if (enableAlliesPeacekeeper) { alliesPeacekeeperImage.color = Pointers.enabledUIColor; }
        else { alliesPeacekeeperImage.color = Pointers.disabledUIColor; }
    }

    public void InitUI(Building building)
    {
        ResetTimers();
        this.building = building;

        if (building is AlliesBarracks) { alliesBarracks = (AlliesBarracks)building; }
    }

    void Update()
    {
        if (building != null)
        {
            uiObjects.Clear();
            overUIObject = EventSystem.current.IsPointerOverGameObject();
            uiObjects = Utilities.RaycastMouse();

            // With a count of zero or less the label and the bar are both cleared, so an empty
            // queue shows nothing.
            if (alliesBarracks.peacekeeperCount.Value > 0)
            {
                alliesPeacekeeperText.text = $"{alliesBarracks.peacekeeperCount.Value}";
            }
            else if (alliesBarracks.peacekeeperCount.Value <= 0)
            {
                alliesPeacekeeperText.text = "";
                alliesPeacekeeperTimer.fillAmount = 0;
            }

            // The divisor 5 is the production time passed in AlliesPeacekeeper, so with 2.5 left
            // on timeLeftToBuild the bar is half full.
            if (alliesBarracks.producingPrefab.Value == "Allies Peacekeeper") { alliesPeacekeeperTimer.fillAmount = (building.timeLeftToBuild.Value / 5.0f); }

            if(Input.GetKeyDown(KeyCode.Mouse0))
            {
                if (building.onHold.Value && overUIObject)
                {
                    building.SetOnHoldStateServerRpc(false);
                    PlayerSoundController.instance.PlaySound(4);
                    return;
                }
                else if (uiObjects.Contains(alliesPeacekeeper) && overUIObject)
                {
                    AlliesPeacekeeper();
                    return;
                }
            }
            else if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                // overUIObject is true over any UI element, so the first right click anywhere on
                // the UI holds the queue; only the cancel needs the peacekeeper button.
                if (!building.onHold.Value && overUIObject)
                {
                    building.SetOnHoldStateServerRpc(true);
                    PlayerSoundController.instance.PlaySound(3);
                    return;
                }
                else if (building.onHold.Value && overUIObject)
                {
                    if (uiObjects.Contains(alliesPeacekeeper) && overUIObject)
                    {
                        building.CancelProduction(true, "Allies Peacekeeper", 10);
                    }
                    PlayerSoundController.instance.PlaySound(2);
                    return;
                }
            }
        }
    }

    public void AlliesPeacekeeper()
    {
        building.StartProductionQueue(NetworkManager.Singleton.LocalClientId, "Allies Peacekeeper", 5, 1);
        if(alliesBarracks.peacekeeperCount.Value <= 0)
        {
            PlayerSoundController.instance.PlaySound(4);
        }
    }

    public void ResetTimers()
    {
        alliesPeacekeeperTimer.fillAmount = 0;
        alliesPeacekeeperTimer.color = Pointers.normalTimerColor;
    }
}
