/*
 * Lays out one ghost object per selected unit in a centred grid around a point, reusing ghosts
 * across calls. Once neither mouse button is held, it sends each selected unit to its ghost's
 * position and destroys all the ghosts.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormationsController : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float spacing = 4f;

    private List<GameObject> ghosts = new List<GameObject>();

    // one slot per selected unit, in rows around the point
    public void GhostFormation(Vector3 point)
    {
        List<Unit> units = PlayerSelectionController.instance.selectedUnits;
        // For 5 units: columns = ceil(sqrt 5) = 3 and rows = ceil(5 / 3) = 2.
        int columns = Mathf.CeilToInt(Mathf.Sqrt(units.Count));
        int rows = Mathf.CeilToInt(units.Count / (float)columns);

        for (int i = 0; i < units.Count; i++)
        {
            if (ghosts.Count <= i)
            {
                ghosts.Add(new GameObject("Formation Ghost"));
            }
            // With 3 columns and spacing 4, the column offsets are -4, 0 and 4; with 2 rows, row 0
            // sits at z + 2 and row 1 at z - 2.
            ghosts[i].transform.position = point + new Vector3((i % columns - (columns - 1) / 2f) * spacing, 0, ((rows - 1) / 2f - i / columns) * spacing);
        }
    }

    private void Update()
    {
        if (ghosts.Count > 0 && !Input.GetKey(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1))
        {
            List<Unit> units = PlayerSelectionController.instance.selectedUnits;
            for (int i = 0; i < ghosts.Count; i++)
            {
                if (i < units.Count)
                {
                    units[i].MoveUnitServerRpc(ghosts[i].transform.position);
                }
                Destroy(ghosts[i]);
            }
            ghosts.Clear();
        }
    }
}
