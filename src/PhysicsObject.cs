using System;
using UnityEngine;

/// <summary>
/// Reports the collisions of its object with their strength.
/// </summary>
public class PhysicsObject : MonoBehaviour
{
	/// <summary>
	/// How hard a collision is, by relative speed.
	/// </summary>
	public enum CollisionStrength { Weak, Medium, Strong }

	public event Action<Collision2D, CollisionStrength> OnCollision;

	public event Action<Collider2D, CollisionStrength> OnTriggerCollision;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		OnCollision?.Invoke(collision, GetStrength(collision.relativeVelocity.magnitude));
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		var speed = (GetVelocity(collider.attachedRigidbody) - GetVelocity(GetComponentInParent<Rigidbody2D>())).magnitude;
		OnTriggerCollision?.Invoke(collider, GetStrength(speed));
	}

	private static Vector2 GetVelocity(Rigidbody2D body)
	{
		return body == null ? Vector2.zero : body.velocity;
	}

	private static CollisionStrength GetStrength(float speed)
	{
		if (speed < 3.0f) return CollisionStrength.Weak;
		return speed < 8.0f ? CollisionStrength.Medium : CollisionStrength.Strong;
	}
}
