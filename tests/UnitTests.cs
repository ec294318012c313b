using UnityEngine;
using Xunit;

public class UnitTests : SceneTest
{
    private static Unit Mcv => Find("Allies MCV").GetComponent<Unit>();

    private static void SelectAll() => Run("400 200", "Mouse0 400 200", "Mouse0 900 500", "900 500");

    [Fact]
    public void DraggingABoxSelectsTheLivingUnitsInItUnlessALobbyIsOpen()
    {
        // At the start the MCV is the only selectable unit.
        Assert.Equal(new[] { Mcv }, Selection.avaliableUnits);
        GameObject lobby = new("Lobby");
        lobby.AddComponent<LobbyManager>();
        // While a LobbyManager exists, a drag selects nothing.
        SelectAll();
        Assert.Empty(Selection.selectedUnits);

        UnityEngine.Object.Destroy(lobby);
        // Mouse0 is still held, so the box shows at 900-400 by 500-200, that is 500 by 300.
        Run("400 200", "Mouse0 400 200", "Mouse0 900 500");
        Assert.Equal(new Vector2(500, 300), Find("Selection Box").GetComponent<RectTransform>().sizeDelta);
        Run("900 500");
        Assert.Equal(new[] { Mcv }, Selection.selectedUnits);
        // Spawning the barracks clears the selection.
        SpawnBarracks();
        Assert.Empty(Selection.selectedUnits);
        Run("Mouse0 100 100", "100 100");
        Assert.Empty(Selection.selectedUnits);

        // A dead unit is left out of a drag it lies inside.
        Mcv.unitIsDead.Value = true;
        SelectAll();
        Assert.Empty(Selection.selectedUnits);
    }

    [Fact]
    public void RightClickMovesTheSelectedUnitsToTheTerrainPoint()
    {
        SelectAll();
        Run("Mouse1 640 300", "640 300");
        // After one frame the unit has started moving but has not reached the point.
        Assert.InRange(Mcv.transform.position.z, -1f, -0.1f);
        Wait(1);
        Assert.Equal(PlayerCamera.instance.terrainHitPoint, Mcv.transform.position);

        // off the terrain, a right-click sends no one anywhere
        Vector3 arrived = Mcv.transform.position;
        Find("Terrain").SetActive(false);
        Run("Mouse1 640 300", "640 300");
        Wait(1);
        Assert.Equal(arrived, Mcv.transform.position);
    }

    [Fact]
    public void HoldingBothButtonsGhostsAFormationThatTheUnitsTakeOnRelease()
    {
        Rpcs.SpawnOther("Allies Peacekeeper", Player.instance.playerHwid.Value, new Vector3(3, 0, 0), Quaternion.identity, Player.instance.playerColor.Value, false);
        // The empty step lets a frame pass before the spawned Peacekeeper is dragged over.
        Run("");
        SelectAll();
        Run("Mouse1 640 300", "Mouse0 Mouse1 640 300");
        // There is one ghost for each of the two selected units.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Formation Ghost"));
        Run("640 300");
        Assert.Null(Find("Formation Ghost"));
        Wait(1);
        Vector3 first = Selection.selectedUnits[0].transform.position, second = Selection.selectedUnits[1].transform.position;
        // The two units end 4 apart, centred on the clicked point.
        Assert.Equal(4f, Vector3.Distance(first, second), 3);
        Assert.Equal(PlayerCamera.instance.terrainHitPoint, (first + second) / 2);

        Find("Terrain").SetActive(false);
        Run("Mouse1 640 300", "Mouse0 Mouse1 640 300");
        Assert.Null(Find("Formation Ghost"));
    }

    [Fact]
    public void AArmsAnAttackMoveThatLastsUntilArrivalOrAPlainMove()
    {
        SelectAll();
        Run("A", "Mouse1 640 300", "640 300");
        Assert.True(Mcv.aMoveInProgress);
        Wait(1);
        Assert.False(Mcv.aMoveInProgress);

        Run("A", "Mouse1 640 400", "640 400");
        Assert.True(Mcv.aMoveInProgress);
        Run("Mouse1 640 300", "640 300");
        Assert.False(Mcv.aMoveInProgress);
    }

    [Fact]
    public void F2TogglesFriendlyFire()
    {
        SelectAll();
        // The empty step releases F2 before it is pressed again.
        Run("F2", "");
        Assert.True(Mcv.friendlyFire);
        Run("F2", "");
        Assert.False(Mcv.friendlyFire);
    }

    [Fact]
    public void FPlacesTheBuildingThatTheUnitDeploysIntoAndRemovesTheUnit()
    {
        SelectAll();
        // A right-click cancels placement.
        Run("F", "640 300", "Mouse1 640 300", "640 300");
        Assert.Null(Find("Allies Construction Yard"));
        Assert.False(PlayerBuildingController.instance.buildMode);

        Run("F", "640 300", "Mouse0 640 300", "640 300");
        Building yard = UnityEngine.Object.FindObjectsOfType<Building>().Single();
        Assert.Equal(PlayerCamera.instance.terrainHitPoint, yard.transform.position);
        Assert.True(yard.IsOwner);
        Assert.Null(Find("Allies MCV"));
        Assert.Empty(Selection.avaliableUnits);
    }

    [Fact]
    public void SlopeRotationTurnsTheUnitUpTowardTheSlopeAtAHundredDegreesASecond()
    {
        GameObject slope = new("Slope") { layer = ExampleScene.terrainLayer };
        slope.transform.position = new Vector3(50, 1, 50);
        slope.transform.rotation = Quaternion.Euler(30, 0, 0);
        slope.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
        Mcv.transform.position = new Vector3(50, 1.5f, 50.25f);
        Wait(0.1f);
        // At 100 degrees a second, 0.1 s turns 10 of the 30 degrees, leaving 20, so 2·sin(10°) ≈
        // 0.35.
        Assert.InRange(Vector3.Distance(Mcv.transform.up, slope.transform.up), 0.3f, 0.4f);
        // By 0.4 s in total, 40 degrees is past 30, so the unit is aligned.
        Wait(0.3f);
        Assert.InRange(Vector3.Distance(Mcv.transform.up, slope.transform.up), 0f, 0.01f);
    }
}
