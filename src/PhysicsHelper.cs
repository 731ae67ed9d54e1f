using UnityEngine;

/// <summary>
/// Physics helper functions.
/// </summary>
public static class PhysicsHelper
{
	/// <summary>
	/// Returns the first contact point of the collision.
	/// </summary>
	public static Vector3 CalculateContactPoint(Collision2D collision)
	{
		return collision.contacts[0].point;
	}

	/// <summary>
	/// Returns the position of the collider's object.
	/// </summary>
	public static Vector3 CalculateContactPoint(Collider2D collider)
	{
		return collider.transform.position;
	}
}
