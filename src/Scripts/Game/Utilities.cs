/*
 * Static helpers: a data folder under persistentDataPath, created if it is missing; a random
 * alphanumeric string; and the UI objects under the mouse.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Utilities
{
    public static string GetDataDirectory(string path)
    {
        // The path is appended as is, with no separator added, so "/saves" gives
        // persistentDataPath + "/saves".
        string directory = $"{Application.persistentDataPath}{path}";
        Directory.CreateDirectory(directory);
        return directory;
    }

    public static string GenerateRandomString(int length)
    {
        // Each character is drawn uniformly from the 62 listed, using a cryptographic generator.
        return RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", length);
    }

    public static List<GameObject> RaycastMouse()
    {
        PointerEventData pointerData = new(EventSystem.current) { position = Input.mousePosition };
        List<RaycastResult> results = new();
        EventSystem.current.RaycastAll(pointerData, results);
        return results.Select(result => result.gameObject).ToList();
    }
}
