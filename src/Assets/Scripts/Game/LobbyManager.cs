using UnityEngine;

public class LobbyManager : MonoBehaviour
{
    // set while a lobby is open
    public static LobbyManager instance;

    private void Awake()
    {
        instance = this;
    }
}
