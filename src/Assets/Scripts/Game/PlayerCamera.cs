/*
 * Moves the local player's top-down camera and publishes where the mouse points on the terrain.
 * Start decides once whether this copy becomes the shared instance or, on a remote player's
 * object, switches off its camera and audio listener. Each Update first raycasts the cursor into
 * terrainHitPoint, which PlayerBuildingController reads. It then pans by screen edge and arrow
 * keys, changes height with the scroll wheel, and clamps the result.
 */
using System.Collections;
using Unity.Netcode;
using UnityEngine;

public class PlayerCamera : NetworkBehaviour
{
    public static PlayerCamera instance;

	[SerializeField] private LayerMask terrainMask;

	[SerializeField] private bool allowMouseMovement = true;

	[SerializeField] private float panSpeed = 20f;
	[SerializeField] private float panBorderThickness = 10f;
	[SerializeField] private Vector2 panLimit = new Vector2(9999f, 9999f);

	[SerializeField] private float scrollSpeed = 20f;

	[SerializeField] private float cameraHeightMax = 100f;
	[SerializeField] private float cameraHeightMin = 20f;

	public Camera playerCamera;

    public Vector3 terrainHitPoint;

    /// <summary>
    /// Both branches clear loop, so this runs one pass; a connected remote copy disables its child
    /// Camera and AudioListener, while an offline or unconnected copy still takes instance.
    /// </summary>
    private IEnumerator Start() {
        allowMouseMovement = true;
        bool loop = true;
        float current = 0;
        int maxTime = 15;

        while (loop) {
            if ((IsLocalPlayer && NetworkManager.Singleton.IsConnectedClient) || IsHost) {
                instance = this;
                Cursor.visible = true;
                loop = false;
            } else {
                if (NetworkManager.Singleton == null || !NetworkManager.Singleton.IsConnectedClient) {
                    instance = this;
                } else {
                    gameObject.GetComponentInChildren<Camera>().enabled = false;
                    gameObject.GetComponentInChildren<AudioListener>().enabled = false;
                }
                loop = false;
            }
            yield return new WaitForSeconds(0.1f);
            current += 0.1f;
            if (current >= maxTime) {
                loop = false;
            }
        }
    }

    private void Update()
    {
        // When connected, movement waits until GameStart reports the game ready, and only the
        // owner moves; with no network manager or no connection the camera always runs.
        if (NetworkManager.Singleton != null)
        {
            if (NetworkManager.Singleton.IsConnectedClient)
            {
                if (GameStart.instance == null) return;
                if (!GameStart.instance.gameReady.Value) return;
                if (!IsLocalPlayer) return;
            }
        }

        Raycast();
        // F1 toggles edge panning only; the arrow keys keep working either way.
        if(Input.GetKeyDown(KeyCode.F1))
        {
            if(allowMouseMovement == true)
            {
                allowMouseMovement = false;
            }
            else
            {
                allowMouseMovement = true;
            }
        }
        Vector3 pos = transform.position;

        if(allowMouseMovement == true)
        {
            //if player hits top of screen move forward
            // If player moves it to the bottom move backwards
            if(Input.mousePosition.y >= Screen.height - panBorderThickness)
            {
                // At panSpeed 20 and a 0.02 s frame, each edge adds 0.4 units per frame; at a
                // corner, two edges move the camera on both axes.
                pos.z += panSpeed * Time.deltaTime;
            }
            if(Input.mousePosition.y <= panBorderThickness)
            {
                pos.z -= panSpeed * Time.deltaTime; 
            }
            if(Input.mousePosition.x <= panBorderThickness)
            {
                pos.x -= panSpeed * Time.deltaTime; 
            }
            if(Input.mousePosition.x >= Screen.width - panBorderThickness)
            {
                pos.x += panSpeed * Time.deltaTime;
            }
        }
        
        //Arrow keys move the camera
        if(Input.GetKey(KeyCode.UpArrow))
        {
           pos.z += panSpeed * Time.deltaTime; 
        }
        if(Input.GetKey(KeyCode.DownArrow))
        {
           pos.z -= panSpeed * Time.deltaTime; 
        }
        if(Input.GetKey(KeyCode.LeftArrow))
        {
           pos.x -= panSpeed * Time.deltaTime; 
        }
        if(Input.GetKey(KeyCode.RightArrow))
        {
           pos.x += panSpeed * Time.deltaTime; 
        }

        //Camera height changes as we scroll using GetAxis "Mouse ScrollWheel"
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // The factor of 100 scales the small wheel value: 0.1 at scrollSpeed 20 over a 0.02 s
        // frame gives 0.1 × 20 × 100 × 0.02 = 4 units up.
        pos.y += scroll * scrollSpeed * 100f * Time.deltaTime;

        // clamp our height and limit the x and z position so we dont go too far
        pos.y = Mathf.Clamp(pos.y, cameraHeightMin, cameraHeightMax);
        // panLimit.x bounds x and panLimit.y bounds z, both symmetric around the origin.
        pos.x = Mathf.Clamp(pos.x, -panLimit.x, panLimit.x);
        pos.z = Mathf.Clamp(pos.z, -panLimit.y, panLimit.y);

        //setting our position to our position
        transform.position = pos;
    }

    void Raycast()
    {
        // Only colliders on terrainMask count; a miss sets the point to the world origin, so a
        // ghost following it jumps there.
        if (Physics.Raycast(playerCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit raycastHit, Mathf.Infinity, terrainMask))
        {
            terrainHitPoint = raycastHit.point;
        }
        else
        {
            terrainHitPoint = Vector3.zero;
        }
    }
}
