/*
 * Builds one host-run scene from code and drives it from text input: Program calls Build once,
 * Frame for each input line, and Print at the end. Build lays a ground collider on terrainLayer
 * and makes the UI objects for the production tabs and HUD. It then starts a NetworkManager as
 * host, spawns the host's player object with its controllers, and registers prefab factories under
 * the paths that Building and Unit load. Last, it spawns an MCV owned by the local client. Fields
 * that the shown classes keep private, such as BuildRadius's circle, are passed to Host.Set by
 * name.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The host's part for the game's scene: its objects, the prefabs that the code loads, and frames of input.</summary>
public static class ExampleScene
{
    /// <summary>
    /// Layer index for the ground; the masks built from it, 1 &lt;&lt; 6 = 64, select this layer
    /// alone.
    /// </summary>
    public const int terrainLayer = 6;
    /// <summary>
    /// Last mouse position, kept across frames so that a line with fewer than two numbers leaves
    /// the pointer where it was.
    /// </summary>
    private static Vector3 mouse;

    public static void Build()
    {
        Host.Reset();
        GameObject terrain = new("Terrain") { layer = terrainLayer };
        BoxCollider ground = terrain.AddComponent<BoxCollider>();
        // A 400 by 400 slab one unit thick, centred at y = -0.5, so its top face lies at y = 0.
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(400, 1, 400);

        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("GameStart").AddComponent<GameStart>();
        new GameObject("GameMultiplayerManager").AddComponent<GameMultiplayerManager>();

        // the canvas: the production tab with its two tabs, the selection box and the HUD
        UI_ProductionTab productionTab = new GameObject("Production Tab").AddComponent<UI_ProductionTab>();
        // Each panel starts inactive and is handed to the production tab under the field name it
        // is called by.
        GameObject alliesProduction = Panel(productionTab, "alliesProduction");
        UI_AlliesProductionTab alliesProductionTab = alliesProduction.AddComponent<UI_AlliesProductionTab>();
        Host.Set(productionTab, "alliesProductionTab", alliesProductionTab);
        // The buttons share x = 1200 and step down by 100 in y: 600, 500, 400.
        Button(alliesProductionTab, "alliesPowerPlant", "alliesPowerplantImage", "alliesPowerPlantTimer", 600);
        Button(alliesProductionTab, "alliesBarracks", "alliesBarracksImage", "alliesBarracksTimer", 500);
        Button(alliesProductionTab, "alliesRefinery", "alliesRefineryImage", "alliesRefineryTimer", 400);

        GameObject alliesInfantry = Panel(productionTab, "alliesInfantry");
        UI_AlliesInfantryTab alliesInfantryTab = alliesInfantry.AddComponent<UI_AlliesInfantryTab>();
        Host.Set(productionTab, "alliesInfantryTab", alliesInfantryTab);
        GameObject peacekeeper = Button(alliesInfantryTab, "alliesPeacekeeper", "alliesPeacekeeperImage", "alliesPeacekeeperTimer", 600);
        Host.Set(alliesInfantryTab, "alliesPeacekeeperText", Child("Peacekeeper Count", peacekeeper).AddComponent<TextMeshProUGUI>());

        GameObject selectionBox = new("Selection Box");
        selectionBox.AddComponent<Image>();
        selectionBox.SetActive(false);

        UI_CarryOverHUD hud = new GameObject("HUD").AddComponent<UI_CarryOverHUD>();
        Host.Set(hud, "versionExtra", "example");
        foreach (string text in new[] { "versionT", "fpsT", "serverFPST", "pingT", "rpcPingT" })
        {
            Host.Set(hud, text, Child(text, hud.gameObject).AddComponent<TextMeshProUGUI>());
        }

        // Must run before the player spawn: StartHost sets NetworkManager.Singleton and adds
        // client 0 to ConnectedClients, which SpawnAsPlayerObject indexes to store the player
        // object.
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();

        // the local player, spawned as the host's player object
        GameObject player = new("Player");
        // The camera sits 60 up and 40 back from the origin, pitched 55 degrees down.
        player.transform.position = new Vector3(0, 60, -40);
        player.transform.rotation = Quaternion.Euler(55, 0, 0);
        Player playerData = player.AddComponent<Player>();
        playerData.productionTab = productionTab;
        // Rpcs.SpawnOther picks clients by comparing this value.
        playerData.playerHwid.Value = "HOSTPLAYER";
        playerData.playerColor.Value = new Color32(40, 90, 255, 255);
        player.AddComponent<AudioListener>();
        PlayerCamera playerCamera = player.AddComponent<PlayerCamera>();
        playerCamera.playerCamera = player.AddComponent<Camera>();
        Host.Set(playerCamera, "terrainMask", (LayerMask)(1 << terrainLayer));
        PlayerSelectionController selection = player.AddComponent<PlayerSelectionController>();
        Host.Set(selection, "formations", player.AddComponent<FormationsController>());
        Host.Set(selection, "selectionBox", selectionBox.AddComponent<RectTransform>());
        Host.Set(selection, "terrainMask", (LayerMask)(1 << terrainLayer));
        player.AddComponent<PlayerBuildingController>();
        player.AddComponent<PlayerInputController>();
        PlayerSoundController sound = player.AddComponent<PlayerSoundController>();
        Host.Set(sound, "source", player.AddComponent<AudioSource>());
        foreach (string clip in new[] { "alliesBuilding", "alliesConstructionCompleted", "alliesCanceled", "alliesOnHold", "alliesTraining" })
        {
            Host.Set(sound, clip, new AudioClip() { name = clip });
        }
        // Owner 0 equals LocalClientId and IsPlayerObject gets set, so IsLocalPlayer is true and
        // Player.Start sets Player.instance; Building.Update and Unit.DoAbility read this object
        // from ConnectedClients for the owner's colour.
        player.AddComponent<NetworkObject>().SpawnAsPlayerObject(NetworkManager.Singleton.LocalClientId);

        // Unit.DoAbility loads "Buildings/" + deployBuilding and Building.Update loads "Other/" +
        // producingPrefab, so the MCV's deploy and the queued peacekeepers resolve to these keys;
        // each lambda builds a fresh object per call.
        Resources.prefabs["Buildings/Allies Construction Yard"] = () => Building<Building>("Allies Construction Yard");
        Resources.prefabs["Other/Allies Barracks Build"] = () => Building<AlliesBarracks>("Allies Barracks");
        // An empty deployBuilding leaves the peacekeeper with no deploy ability.
        Resources.prefabs["Other/Allies Peacekeeper"] = () => Unit("Allies Peacekeeper", "");

        // the player's unit that deploys into its construction yard
        Unit("Allies MCV", "Allies Construction Yard").GetComponent<NetworkObject>().SpawnWithOwnership(NetworkManager.Singleton.LocalClientId);
    }

    /// <summary>One frame: the KeyCode names held, then the mouse position (x y, kept when left out) and the scroll.</summary>
    public static void Frame(string line)
    {
        // Example: "W Mouse0 320 240 1" gives keys W and Mouse0, mouse (320, 240, 0) and scroll 1,
        // while "W" alone keeps the old mouse and gives scroll 0. A word counts as a number when
        // its first character is not a letter, so "-5" is parsed as a float, in the invariant
        // culture.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = words.Where(word => !char.IsLetter(word[0])).Select(word => float.Parse(word, CultureInfo.InvariantCulture)).ToArray();
        mouse = numbers.Length >= 2 ? new Vector3(numbers[0], numbers[1], 0) : mouse;
        // The key names go through Enum.Parse lazily, when Host.Frame enumerates them, and an
        // unknown or wrongly cased name throws then. A lone number is neither position nor scroll,
        // so it has no effect.
        Host.Frame(words.Where(word => char.IsLetter(word[0])).Select(Enum.Parse<KeyCode>), mouse, numbers.Length >= 3 ? numbers[2] : 0);
    }

    public static void Print()
    {
        // Prints one line per Transform, its name and then its position, followed by the text of
        // every TextMeshProUGUI.
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Console.WriteLine($"{transform.gameObject.name} {transform.position}");
        }
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            Console.WriteLine(text.text);
        }
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static GameObject Panel(UI_ProductionTab productionTab, string field)
    {
        GameObject panel = Child(field, productionTab.gameObject);
        panel.SetActive(false);
        Host.Set(productionTab, field, panel);
        return panel;
    }

    // a button on the right of the screen, with a timer over it
    private static GameObject Button(MonoBehaviour tab, string field, string imageField, string timerField, float y)
    {
        GameObject button = Child(field, tab.gameObject);
        GameObject timer = Child(timerField, button);
        // Button and timer get the same anchored position and the same 100 by 80 size, so the
        // timer lies exactly over its button.
        foreach (GameObject part in new[] { button, timer })
        {
            RectTransform rect = part.AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(1200, y);
            rect.sizeDelta = new Vector2(100, 80);
        }
        Host.Set(tab, field, button);
        Host.Set(tab, imageField, button.AddComponent<Image>());
        Host.Set(tab, timerField, timer.AddComponent<Image>());
        return button;
    }

    private static GameObject Building<T>(string name) where T : Building, new()
    {
        GameObject building = new(name);
        BoxCollider collider = building.AddComponent<BoxCollider>();
        // A 10 by 5 by 10 box centred 2.5 up, so the building spans y = 0 to 5 from its pivot.
        collider.center = new Vector3(0, 2.5f, 0);
        collider.size = new Vector3(10, 5, 10);
        building.AddComponent<NetworkObject>();
        building.AddComponent<T>();
        building.AddComponent<NavMeshObstacle>();
        // Rpcs.Spawn tints every SkinnedMeshRenderer it finds, so this renderer takes the owner's
        // colour.
        building.AddComponent<SkinnedMeshRenderer>();
        GameObject circle = Child("Build Radius Circle", building);
        // The circle starts hidden; BuildRadius then shows it only while displayCircle is set.
        circle.SetActive(false);
        Host.Set(building.AddComponent<BuildRadius>(), "circle", circle);
        return building;
    }

    private static GameObject Unit(string name, string deployBuilding)
    {
        GameObject unit = new(name);
        unit.AddComponent<NetworkObject>();
        Host.Set(unit.AddComponent<Unit>(), "deployBuilding", deployBuilding);
        unit.AddComponent<SkinnedMeshRenderer>();
        unit.AddComponent<SlopeRotation>().terrainMask = 1 << terrainLayer;
        return unit;
    }
}
