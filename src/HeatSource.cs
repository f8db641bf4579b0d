using UnityEngine;

/// <summary>
/// Stores a heat value for other code to read. It has no behaviour of its own.
/// </summary>
public class HeatSource: MonoBehaviour
{
	/// <summary>
	/// can be used to determine how warm things in the same room as them are
	/// </summary>
	public float heatLevel;

	private void Start() { }
}
