using UnityEngine;

/// <summary>
/// Breaks when hit hard enough.
/// </summary>
public class Fragile : MonoBehaviour
{
	/// <summary>
	/// Relative collision speed that breaks the object.
	/// </summary>
	public float BreakingSpeed = 10.0f;

	public bool IsBroken { get; private set; }

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.relativeVelocity.magnitude >= BreakingSpeed)
		{
			IsBroken = true;
		}
	}
}
