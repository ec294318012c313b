using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs in a new example scene, driven by frames of input as the start reads them.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Time.deltaTime = 1f / 60f;
        ExampleScene.Build();
        Run("640 360", "");
    }

    protected static PlayerSelectionController Selection => PlayerSelectionController.instance;
    protected static AudioSource Sound => PlayerSoundController.instance.GetComponent<AudioSource>();

    protected static void Run(params string[] frames)
    {
        foreach (string frame in frames)
        {
            ExampleScene.Frame(frame);
        }
    }

    protected static void Wait(float seconds, string frame = "")
    {
        for (int i = (int)MathF.Round(seconds / Time.deltaTime); i > 0; i--)
        {
            ExampleScene.Frame(frame);
        }
    }

    protected static GameObject Find(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(transform => transform.gameObject).FirstOrDefault(o => o.name == name);

    // box-selects the player's unit, presses F and places its construction yard
    protected static Building DeployYard()
    {
        Run("600 300", "Mouse0 600 300", "Mouse0 680 400", "680 400", "F", "640 300", "Mouse0 640 300", "640 300");
        return Find("Allies Construction Yard").GetComponent<Building>();
    }

    // the server spawns a barracks for the player, which is then clicked
    protected static AlliesBarracks SpawnBarracks()
    {
        Rpcs.SpawnOther("Allies Barracks Build", Player.instance.playerHwid.Value, new Vector3(-15, 0, -6), Quaternion.identity, Player.instance.playerColor.Value, false);
        Run("500 300", "Mouse0 500 300", "500 300");
        return UnityEngine.Object.FindObjectsOfType<AlliesBarracks>().Single();
    }
}
