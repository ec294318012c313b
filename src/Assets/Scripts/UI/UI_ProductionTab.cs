/*
 * Opens the per-building panels and forwards building events to them. Each open method activates a
 * panel and then initialises it with the building, and CloseAllUI hides both panels. Only index 0
 * is forwarded, to the allies production tab; any other index is ignored.
 */
using Unity.Netcode;
using UnityEngine;

public class UI_ProductionTab : NetworkBehaviour
{
    [Header("Allies References")]
    [SerializeField] GameObject alliesProduction;
    [SerializeField] GameObject alliesInfantry;

    [SerializeField] UI_AlliesProductionTab alliesProductionTab;
    [SerializeField] UI_AlliesInfantryTab alliesInfantryTab;

    public void CloseAllUI()
    {
        alliesProduction.SetActive(false);
        alliesInfantry.SetActive(false);
    }

    public void AlliesProductionTab(Building building)
    {
        alliesProduction.SetActive(true);
        alliesProductionTab.InitUI(building);
    }

    public void AlliesInfantryTab(Building building)
    {
        alliesInfantry.SetActive(true);
        alliesInfantryTab.InitUI(building);
    }

    public void BuildingPlaced(int index)
    {
        if(index == 0) { alliesProductionTab.BuildingPlaced(); }
    }

    public void Completed(int index)
    {
        if(index == 0) { alliesProductionTab.Completed(); }
    }
}
