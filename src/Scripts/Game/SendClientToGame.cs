using System.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.VisualScripting;

public class SendClientToGame : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null until this object's first frame.
    /// </summary>
    public static SendClientToGame instance;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    public void SendClient(string mapName, ushort port)
    {
        StartCoroutine(StartGameClientTick(mapName, port));
    }

    IEnumerator StartGameClientTick(string mapName, ushort port)
    {
        // these values will convey to the next scene so we can connect to the gameserver
        GameStartData.instance.mapName = mapName;
        GameStartData.instance.port = port;

        // disconnect from persistence
        NetworkManager.Singleton.Shutdown();

        // while were connected to persistence, dont go to the next scene
        yield return new WaitUntil(() => NetworkManager.Singleton.IsConnectedClient == false);
        // Single mode unloads the current scenes. mapName must name a scene included in the build.
        SceneManager.LoadScene(mapName, LoadSceneMode.Single);
        yield break;
    }
}
