/*
 * Renders the camera once into an offscreen texture of the set size and saves it as a PNG in the
 * Screenshots data folder, with each shot replacing Screenshot.png; it can be run from the context
 * menu.
 */
using System.IO;
using UnityEngine;


public class Screenshot : MonoBehaviour
{
    [SerializeField] private Camera camera;
    [Header("References")]
    [SerializeField] private int width = 1920;
    [SerializeField] private int height = 1080;

    [ContextMenu("Take Screenshot")]
    public void TakeScreenshot()
    {
        var path = $"{Utilities.GetDataDirectory("/Screenshots")}/Screenshot.png";


        var texture = new RenderTexture(width, height, 24);

        camera.targetTexture = texture;

        var screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);

        camera.Render();

        // ReadPixels copies from the active render texture, so it is set here and cleared again
        // afterwards.
        RenderTexture.active = texture;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(texture);

        byte[] bytes = screenShot.EncodeToPNG();
        File.WriteAllBytes(path, bytes);
        Debug.Log(string.Format("Screenshot: {0}", path));
    }
}
