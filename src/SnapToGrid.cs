using UnityEngine;

[ExecuteInEditMode]
public class SnapToGrid : MonoBehaviour
{
    public bool autoSnap = true;
    public Transform itemSpace;

    private Placeable placeable;
    private void Awake()
    {
        placeable = GetComponent<Placeable>();
        if (Application.isPlaying)
            this.enabled = false;

    }

    //Snaps objects on late update if attached. 
    //Snaps to a different object if itemSpace is filled.
    public void LateUpdate()
    {
        if (autoSnap == true)
            Snap();
    }
    /// <summary>
    /// Shifts this object by itemSpace's offset from the grid, so itemSpace lands on grid while
    /// this keeps its relative offset; z is unchanged. Without an itemSpace this object itself is
    /// aligned to the grid.
    /// </summary>
    public void Snap()
    {
        if (itemSpace != null)
        {
            Vector3 newPos = this.transform.position + new Vector3(Utils.RoundToGrid(itemSpace.position.x) - itemSpace.position.x,
                                                                   Utils.RoundToGrid(itemSpace.position.y) - itemSpace.position.y,
                                                                     0f);
            // Objects whose Placeable is on a surface are left in place.
            if (placeable == null || !placeable.IsObjectOnASurface()) {
                this.transform.position = newPos;
                return;
            }
        }
        else if (placeable == null || !placeable.IsObjectOnASurface())
            this.transform.position = new Vector3(Utils.RoundToGrid(transform.position.x), Utils.RoundToGrid(transform.position.y), transform.position.z);
    }
}
