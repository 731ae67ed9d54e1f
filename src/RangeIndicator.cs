using UnityEngine;

/// <summary>
/// Range of a spacecraft.
/// </summary>
public class RangeIndicator : MonoBehaviour
{
	public float Range;
}
