using UnityEngine;

public class GameStartData : MonoBehaviour
{
    public static GameStartData instance;

    // carried into the next scene, to connect to the game server
    public string mapName;
    public ushort port;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
