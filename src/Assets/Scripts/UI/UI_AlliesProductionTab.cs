/*
 * Runs the construction panel that starts the barracks build, fills its timer bar from the
 * networked time left and flashes the bar once the build is ready. It also turns clicks into hold,
 * resume, cancel and placement requests. currentTimer and buildTime name the bar being driven and
 * its divisor, and flashTimer keeps the flashing coroutine so it can be stopped. The usual order
 * is InitUI, a click that calls AlliesBarracks, Completed when the build finishes, a left click
 * that opens placement, and then BuildingPlaced.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Netcode;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.RainMaker;
using UnityEngine.TextCore.Text;

public class UI_AlliesProductionTab : MonoBehaviour
{

    [Header("GameObject References")]
    [SerializeField] GameObject alliesPowerPlant;
    [SerializeField] GameObject alliesBarracks;
    [SerializeField] GameObject alliesRefinery;

    [Header("Image References")]
    [SerializeField] Image alliesPowerplantImage;
    [SerializeField] Image alliesBarracksImage;
    [SerializeField] Image alliesRefineryImage;

    [Header("Timer Panel References")]
    [SerializeField] Image alliesPowerPlantTimer;
    [SerializeField] Image alliesBarracksTimer;
    [SerializeField] Image alliesRefineryTimer;

    [Header("Settings")]
    [SerializeField] bool enableAlliesPowerplant = true;
    [SerializeField] bool enableAlliesBarracks = true;
    [SerializeField] bool enableAlliesRefinery = true;

    /// <summary>
    /// Handle of the running FlashPanel coroutine, or null when the bar is not flashing; each stop
    /// path also sets it back to null.
    /// </summary>
    Coroutine flashTimer;
    Building building;
    Image currentTimer;
    float buildTime;
    bool overUIObject;
    List<GameObject> uiObjects = new();
    
    void Start()
    {
        if (enableAlliesPowerplant) { alliesPowerplantImage.color = Pointers.enabledUIColor; }
        else { alliesPowerplantImage.color = Pointers.disabledUIColor; }

        if(enableAlliesBarracks) { alliesBarracksImage.color = Pointers.enabledUIColor; }
        else { alliesBarracksImage.color = Pointers.disabledUIColor; }

        if(enableAlliesRefinery) { alliesRefineryImage.color = Pointers.enabledUIColor; }
        else { alliesRefineryImage.color = Pointers.disabledUIColor; }
    }

    void Update()
    {
        if(building != null)
        {
            uiObjects.Clear();

            // Once the build is ready the bar is left to FlashPanel. Example: 4 seconds left of a
            // 10 second barracks build gives a fill of 0.4.
            if (currentTimer != null && building.isReady.Value == false)
            {
                currentTimer.fillAmount = building.timeLeftToBuild.Value / buildTime;
            }

            overUIObject = EventSystem.current.IsPointerOverGameObject();
            uiObjects = Utilities.RaycastMouse();

            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                // Checks run in this order: a ready building opens placement on any UI click
                // before any button is looked at, then a held build is resumed.
                if(building.isReady.Value && overUIObject)
                {
                    PlayerBuildingController.instance.InitGhost(building.producingPrefab.Value);
                    return;
                }
                else if(building.onHold.Value && overUIObject)
                {
                    building.SetOnHoldStateServerRpc(false);
                    PlayerSoundController.instance.PlaySound(0);
                    return;
                }
                else if(uiObjects.Contains(alliesPowerPlant) && building.currentlyBuilding.Value == false && overUIObject)
                {
                    return;
                }
                else if(uiObjects.Contains(alliesBarracks) && building.currentlyBuilding.Value == false && overUIObject)
                {
                    AlliesBarracks();
                    return;
                }
                else if (uiObjects.Contains(alliesRefinery) && building.currentlyBuilding.Value == false)
                {
                    if (overUIObject)
                    {
                        return;
                    }
                }
            }
            else if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                // The first right click on the running bar holds the build; a right click on a
                // held or finished bar cancels it, stops the flashing and empties the bar.
                if (building.currentlyBuilding.Value && building.onHold.Value == false && building.isReady.Value == false && overUIObject && uiObjects.Contains(currentTimer.gameObject))
                {
                    building.SetOnHoldStateServerRpc(true);
                    PlayerSoundController.instance.PlaySound(3);
                    return;
                }
                else if (building.onHold.Value || building.isReady.Value == true)
                {
                    if (overUIObject && uiObjects.Contains(currentTimer.gameObject))
                    {
                        building.CancelProduction(false, "", 0);
                        PlayerSoundController.instance.PlaySound(2);
                        if(flashTimer !=null)
                        {
                            StopCoroutine(flashTimer);
                            flashTimer = null;
                        }
                        if(currentTimer != null)
                        {
                            currentTimer.fillAmount = 0;
                            currentTimer = null;
                        }
                        return;
                    }
                }

                // Reached when no cancel happened: a right click elsewhere during placement leaves
                // placement mode while the finished building stays ready.
                if (building.isReady.Value && PlayerBuildingController.instance.buildMode)
                {
                    PlayerBuildingController.instance.CancelPlacement();
                }
            }
        }
    }

    public void InitUI(Building building)
    {
        // Timers are cleared first so bars from a building shown earlier do not carry over; a
        // building already making a barracks gets its bar and divisor back, and one already
        // finished flashes again.
        ResetTimers();
        this.building = building;
        if (building.producingPrefab.Value == "Allies Barracks Build") { currentTimer = alliesBarracksTimer; buildTime = 10.0f; }
        if (building.isReady.Value)
        {
            flashTimer = StartCoroutine(FlashPanel());
        }
    }

    void AlliesBarracks()
    {
        currentTimer = alliesBarracksTimer;
        alliesBarracksTimer.color = Pointers.normalTimerColor;
        // Matches the 10 passed to StartProduction, so the bar is full when 10 is left.
        buildTime = 10.0f;
        building.StartProduction(NetworkManager.Singleton.LocalClientId, "Allies Barracks Build", 10, 0);
        PlayerSoundController.instance.PlaySound(0);
    }

    public void BuildingPlaced()
    {
        if (currentTimer != null) { currentTimer.fillAmount = 0; }
        if (flashTimer != null) { StopCoroutine(flashTimer); flashTimer = null; }
        // Clearing the ready state on the server stops later left clicks from opening placement
        // again.
        building.SetReadyStateServerRpc(false);
    }

    public void Completed()
    {
        // Always flashes the barracks bar, since the barracks is the only build this panel starts.
        currentTimer = alliesBarracksTimer;
        flashTimer = StartCoroutine(FlashPanel());
        PlayerSoundController.instance.PlaySound(1);
    }

    IEnumerator FlashPanel()
    {
        // Loops until StopCoroutine: the bar is shown full in the flash color for one second, then
        // in the normal color for one second.
        for(;;)
        {
            currentTimer.fillAmount = 1;
            currentTimer.color = Pointers.timerFlash;
            yield return new WaitForSeconds(1);
            currentTimer.color = Pointers.normalTimerColor;
            yield return new WaitForSeconds(1);
        }
    }

    public void ResetTimers()
    {
        alliesPowerPlantTimer.fillAmount = 0;
        alliesBarracksTimer.fillAmount = 0;
        alliesRefineryTimer.fillAmount = 0;

        alliesPowerPlantTimer.color = Pointers.normalTimerColor;
        alliesBarracksTimer.color = Pointers.normalTimerColor;
        alliesRefineryTimer.color = Pointers.normalTimerColor;
    }
}
