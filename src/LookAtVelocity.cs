using UnityEngine;

/// <summary>
/// Turns its object to face the direction it moves.
/// </summary>
public class LookAtVelocity : MonoBehaviour
{
	/// <summary>
	/// If true, VelocityOverride is used instead of the body velocity.
	/// </summary>
	public bool UseOverride;

	public Vector3 VelocityOverride;

	private Rigidbody2D body;

	private void Start()
	{
		body = GetComponentInParent<Rigidbody2D>();
	}

	private void Update()
	{
		var velocity = UseOverride ? VelocityOverride : (Vector3)body.velocity;
		if (velocity != Vector3.zero)
		{
			transform.up = velocity;
		}
	}
}
