using UnityEngine;

/// <summary>
/// Planet rotating on it own and makes gravitational alignment to follow it.
/// </summary>
public class Rotating : MonoBehaviour {

	public float AngularVelocity;

	private Rigidbody2D movingBody;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		movingBody = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// The spin is reapplied every frame, so a collision changes it for at most one frame.
		// Rigidbody2D angular velocity is in degrees per second.
		movingBody.angularVelocity = AngularVelocity;
	}
}
