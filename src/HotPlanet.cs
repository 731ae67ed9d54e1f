/*
 * Reacts to each collision by shaking the screen, playing the burn sound and pushing the other
 * body straight away from the planet's centre. It then spawns pooled smoke and flame at the
 * contact point, parented to the hit object, darkens that object's Colorize if it has one, and
 * runs a coroutine that shows an Ouch face for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Burns/deflects objects and players
/// </summary>
public class HotPlanet : MonoBehaviour
{
	public GameObject Smoke;

	public GameObject Flame;

	public AudioClip BurnSound;

	public float DeflectForce = 36.0f;

	private AudioSource audioSource;

	/// <summary>
	/// Cache audio source
	/// </summary>
	private void Start()
	{
		audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Deflect objects and players
	/// </summary>
	/// <param name="collision">Collision.</param>
	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Nudge the player away from the planet
		EventManager.GlobalEvents.BroadcastScreenShakeEvent(20, 0.22f);
		// The push follows the line between the two centres, not the contact normal, and
		// normalizing keeps the impulse size equal to DeflectForce.
		var normal = (collision.transform.position - transform.position).normalized;
		audioSource.PlayOneShot(BurnSound);
		collision.rigidbody.AddForce(normal * DeflectForce, ForceMode2D.Impulse);

		var contact = PhysicsHelper.CalculateContactPoint(collision);
		CreateSmoke(collision.transform, contact);
		CreateFlame(collision.transform, contact);
		StartCoroutine(SetFacialExpression(collision));
	}

	private void CreateFlame(Transform parent, Vector3 position)
	{
		var flame = this.PoolInstantiate(Flame, position,
			Quaternion.identity, parent) as GameObject;
		flame.transform.position = position;
	}

	private void CreateSmoke(Transform parent, Vector3 position)
	{
		var smoke = this.PoolInstantiate(Smoke, position, 
			Quaternion.identity, parent) as GameObject;
		smoke.transform.position = position;

		if (parent == null) return;
		var c = parent.GetComponent<Colorize>();
		if (c == null) return;

		// Make the color blacker
		c.Value = 1;
		// Value is reset to 1 on every hit, so repeated burns restart from the same value.
		c.ValueOverTime = -0.5f;
	}

	/// <summary>
	/// Temporarily show an "ouch" facial expression
	/// </summary>
	private IEnumerator SetFacialExpression (Collision2D collision)
	{
		var face = collision.transform.GetComponentInChildren<FacialExpressions>();
		if (face == null) yield break;
		face.SetExpression(FacialExpressions.ExpressionType.Ouch);
		// A second hit within two seconds starts another coroutine, and the earlier one still
		// resets the face to Default when its wait ends.
		yield return new WaitForSeconds(2.0f);
		face.SetExpression(FacialExpressions.ExpressionType.Default);
	}
}
