/*
 * Empty component whose attribute makes it also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]

public class RoundToPixel : MonoBehaviour
{
}
