using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProductionTests : SceneTest
{
    private const string SelectYard = "Mouse0 640 300", BarracksButton = "Mouse0 1200 500", PeacekeeperButton = "Mouse0 1200 600";

    private static Image BarracksTimer => Find("alliesBarracksTimer").GetComponent<Image>();

    [Fact]
    public void ConstructionTabBuildsTheBarracksInTenSecondsAndFlashesWhenReady()
    {
        Building yard = DeployYard();
        Run(SelectYard, "640 300", BarracksButton, "1200 500");
        Assert.Equal("Allies Barracks Build", (string)yard.producingPrefab.Value);
        Assert.Equal("alliesBuilding", Sound.clip.name);
        Wait(5);
        Assert.InRange(BarracksTimer.fillAmount, 0.49f, 0.51f);
        Wait(5.1f);
        Assert.True(yard.isReady.Value);
        Assert.False(yard.currentlyBuilding.Value);
        Assert.Equal("alliesConstructionCompleted", Sound.clip.name);
        Assert.Equal(Pointers.timerFlash, BarracksTimer.color);
    }

    [Fact]
    public void RightClickHoldsTheTimerAClickResumesItAndRightClickOnTheHeldTimerCancels()
    {
        Building yard = DeployYard();
        Run(SelectYard, "640 300", BarracksButton, "1200 500", "Mouse1 1200 500", "1200 500");
        Assert.True(yard.onHold.Value);
        Assert.Equal("alliesOnHold", Sound.clip.name);
        float timeLeft = yard.timeLeftToBuild.Value;
        Wait(1);
        Assert.Equal(timeLeft, yard.timeLeftToBuild.Value);

        Run(BarracksButton, "1200 500");
        Assert.False(yard.onHold.Value);
        Assert.Equal("alliesBuilding", Sound.clip.name);

        Run("Mouse1 1200 500", "1200 500", "Mouse1 1200 500", "1200 500");
        Assert.False(yard.currentlyBuilding.Value);
        Assert.Equal("alliesCanceled", Sound.clip.name);
        Assert.Equal(0, BarracksTimer.fillAmount);
    }

    [Fact]
    public void TheTabTakesTheTimerOfTheYardItIsOpenedForAfterAnotherYardCancelled()
    {
        Building yard = DeployYard();
        Rpcs.Spawn("Buildings/Allies Construction Yard", Player.instance.OwnerClientId, new Vector3(-15, 0, -6), Quaternion.identity, Player.instance.playerColor.Value, false);
        string[] startHoldAndCancelOtherYard = { "Mouse0 500 300", "500 300", BarracksButton, "1200 500", "Mouse1 1200 500", "1200 500", "Mouse1 1200 500", "1200 500" };
        Run(SelectYard, "640 300", BarracksButton, "1200 500");
        Run(startHoldAndCancelOtherYard);
        Run(SelectYard, "640 300", "Mouse1 1200 500", "1200 500");
        Assert.True(yard.onHold.Value);

        Run(BarracksButton, "1200 500");
        Run(startHoldAndCancelOtherYard);
        Wait(10.1f);
        Assert.Equal("alliesConstructionCompleted", Sound.clip.name);
        Run(startHoldAndCancelOtherYard);
        Run(SelectYard, "640 300");
        Assert.Equal(Pointers.timerFlash, BarracksTimer.color);
        Assert.Equal(1, BarracksTimer.fillAmount);
    }

    [Fact]
    public void TheReadyBarracksIsPlacedWhereTheGhostIsForThePlayerInItsColour()
    {
        Building yard = DeployYard();
        Run(SelectYard, "640 300", BarracksButton, "1200 500");
        Wait(10.1f);
        Run(BarracksButton, "1200 500", "500 300");
        Vector3 ghost = PlayerBuildingController.instance.buildingGhost.transform.position;
        Assert.Equal(PlayerCamera.instance.terrainHitPoint, ghost);
        Assert.True(yard.GetComponent<BuildRadius>().displayCircle);

        Run("Mouse0 500 300", "500 300");
        AlliesBarracks barracks = UnityEngine.Object.FindObjectsOfType<AlliesBarracks>().Single();
        Assert.Equal(ghost, barracks.transform.position);
        Assert.True(barracks.IsOwner);
        Assert.Equal((Color)Player.instance.playerColor.Value, barracks.GetComponent<SkinnedMeshRenderer>().material.colors["_Color"]);
        Assert.False(yard.isReady.Value);
        Assert.False(yard.GetComponent<BuildRadius>().displayCircle);
        Assert.False(PlayerBuildingController.instance.buildMode);
    }

    [Fact]
    public void InfantryTabTrainsQueuedPeacekeepersOneAfterAnother()
    {
        AlliesBarracks barracks = SpawnBarracks();
        Run(PeacekeeperButton, "1200 600", PeacekeeperButton, "1200 600");
        Assert.Equal(2, barracks.peacekeeperCount.Value);
        Assert.Equal("2", Find("Peacekeeper Count").GetComponent<TextMeshProUGUI>().text);
        Wait(5.1f);
        Assert.Equal(1, barracks.peacekeeperCount.Value);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Unit>(), unit => unit.gameObject.name == "Allies Peacekeeper");
        Wait(5);
        Assert.Equal(0, barracks.peacekeeperCount.Value);
        Assert.Equal(2, Selection.avaliableUnits.Count(unit => unit.gameObject.name == "Allies Peacekeeper"));
    }

    [Fact]
    public void InfantryTabHoldsResumesAndCancelsTheQueue()
    {
        AlliesBarracks barracks = SpawnBarracks();
        Run(PeacekeeperButton, "1200 600", PeacekeeperButton, "1200 600", PeacekeeperButton, "1200 600", "Mouse1 1200 600", "1200 600");
        Assert.True(barracks.onHold.Value);
        Run(PeacekeeperButton, "1200 600");
        Assert.False(barracks.onHold.Value);
        Assert.Equal(3, barracks.peacekeeperCount.Value);
        Assert.Equal("alliesTraining", Sound.clip.name);

        Run("Mouse1 1200 600", "1200 600", "Mouse1 1200 600", "1200 600");
        Assert.Equal(0, barracks.peacekeeperCount.Value);
        Assert.False(barracks.currentlyBuilding.Value);
        Assert.Equal("alliesCanceled", Sound.clip.name);
    }

    [Fact]
    public void ClickingABuildingSelectsItAndOpensItsOwnTab()
    {
        Building yard = DeployYard();
        AlliesBarracks barracks = SpawnBarracks();
        Assert.Equal(new Building[] { barracks }, Selection.selectedBuildings);
        Assert.True(Find("alliesInfantry").activeInHierarchy);

        Run(PeacekeeperButton, "1200 600");
        Assert.Empty(Selection.selectedBuildings);
        Assert.True(Find("alliesInfantry").activeInHierarchy);

        Run(SelectYard, "640 300");
        Assert.Equal(new[] { yard }, Selection.selectedBuildings);
        Assert.True(Find("alliesProduction").activeInHierarchy);
        Assert.Null(Find("alliesInfantry"));
        Assert.Equal(2, Selection.avaliableBuildings.Count);
    }

    [Fact]
    public void FHoldsAndResumesTheSelectedBuildingsProduction()
    {
        Building yard = DeployYard();
        Run(SelectYard, "640 300", BarracksButton, "1200 500", SelectYard, "640 300", "F", "");
        Assert.True(yard.onHold.Value);
        Run("F", "");
        Assert.False(yard.onHold.Value);
    }

    [Fact]
    public void PlaySoundPlaysItsClip()
    {
        string[] clips = { "alliesBuilding", "alliesConstructionCompleted", "alliesCanceled", "alliesOnHold", "alliesTraining" };
        for (int i = 0; i < clips.Length; i++)
        {
            PlayerSoundController.instance.PlaySound(i);
            Assert.Equal(clips[i], Sound.clip.name);
            Assert.True(Sound.isPlaying);
        }
    }
}
