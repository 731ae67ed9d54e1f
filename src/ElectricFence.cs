using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Creates a visible electric fence between two points and electrifies any player or enemy that touches it.
/// </summary>
[ExecuteInEditMode]
public class ElectricFence : MonoBehaviour, ITriggerTarget
{
	public Vector3[] Baseline;
	public GameObject PlayerEffect;
	public int RequiredTriggers;
	public bool Polyline;
	public bool IsMoving;

	private Vector3[] line;
	private LineRenderer lineRenderer;
	private LineRenderer glowRenderer;
	private float previousRenderTime;
	private EdgeCollider2D lineCollider;
	private PhysicsObject physics;
	private AudioSource[] audios;
	private bool isOn;
	private int remainingTriggers;
	private List<GameObject> zappedObjects;
	private ParticleSystem[] particles;

	public bool IsOn { get { return isOn; } }

	public bool WasTriggered { get { return true; } }

	/// <summary>
	/// Initialize the fence.
	/// </summary>
	private void Start()
	{
		// Under ExecuteInEditMode this also runs in the editor. There it only rebuilds the
		// baseline from the collider and skips all runtime setup.
		if (Application.isEditor && !Application.isPlaying)
		{
			UpdateBaselineIfChanged();
			return;
		}

		isOn = true;
		lineCollider = GetComponent<EdgeCollider2D>();
		lineRenderer = GetComponent<LineRenderer>();
		glowRenderer = transform.Find("Glow").GetComponent<LineRenderer>();
		// Audio sources on the fence object itself are excluded, so only child sources are
		// switched on and off with the fence.
		audios = GetComponentsInChildren<AudioSource>().Except(GetComponents<AudioSource>()).ToArray();
		particles = GetComponentsInChildren<ParticleSystem>();
		// This buffer must match Baseline in length, because Randomize indexes both in the same
		// loop.
		line = new Vector3[Baseline.Length];
		Randomize();
		physics = GetComponent<PhysicsObject>();
		physics.OnCollision += Physics_OnCollision;
		physics.OnTriggerCollision += Physics_OnTriggerCollision;
		zappedObjects = new List<GameObject>();
		remainingTriggers = RequiredTriggers;
	}

	/// <summary>
	/// The object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (physics != null)
		{
			physics.OnCollision -= Physics_OnCollision;
			physics.OnTriggerCollision -= Physics_OnTriggerCollision;
		}
	}

	/// <summary>
	/// A physics object has collided with this object.
	/// </summary>
	/// <param name="collider">Collider.</param>
	/// <param name="strength">Strength.</param>
	private void Physics_OnTriggerCollision(Collider2D collider, PhysicsObject.CollisionStrength strength)
	{
		Zap(collider.gameObject);
	}

	/// <summary>
	/// A physics object has collided with this object.
	/// </summary>
	/// <param name="collision">Collision.</param>
	/// <param name="strength">Strength.</param>
	private void Physics_OnCollision(Collision2D collision, PhysicsObject.CollisionStrength strength)
	{
		Zap(collision.gameObject);
	}

	/// <summary>
	/// Updates the visual representation when the numbers in the baseline vector change.
	/// </summary>
	private void UpdateBaselineIfChanged()
	{
		lineRenderer = GetComponent<LineRenderer>();
		glowRenderer = transform.Find("Glow").GetComponent<LineRenderer>();
		var newBaseline = CalculateBaseline();
		// The baseline is always regenerated from the EdgeCollider2D points. The renderers are
		// rewritten only when the point count or any point differs.
		bool isChanged = newBaseline.Length != Baseline.Length;
		if (!isChanged)
		{
			for (int i = 0; i < newBaseline.Length; i++)
			{
				var b = Baseline[i];
				var a = newBaseline[i];
				if (a != b)
				{
					isChanged = true;
					break;
				}
			}
		}

		if (isChanged)
		{
			Baseline = newBaseline;
			lineRenderer.positionCount = Baseline.Length;
			glowRenderer.positionCount = Baseline.Length;
			lineRenderer.SetPositions(Baseline);
			glowRenderer.SetPositions(Baseline);
		}
	}

	/// <summary>
	/// Electrocutes the specified object.
	/// </summary>
	/// <param name="zappedObject">Zapped object.</param>
	private void Zap(GameObject zappedObject)
	{
		if (!isOn) return;

		// Some objects are not affected by the electric fence...
		if (zappedObject.tag != "Player" && zappedObject.tag != "AI")
		{
			return;
		}

		// ... but only kill objects once.
		if (zappedObjects.Contains(zappedObject))
		{
			return;
		}

		// The object is recorded before its physics is disabled, so further contacts during the
		// effect are ignored.
		zappedObjects.Add(zappedObject);

		// Show effect (could be seen as a bug: should show on the closest contact point...)
		var splashEffect = this.PoolInstantiate(PlayerEffect, zappedObject.transform.position,
			zappedObject.transform.rotation, null) as GameObject;
		// The "Face" child is reset to an upright rotation, whatever the zapped object's rotation
		// is.
		splashEffect.transform.Find("Face").transform.rotation = Quaternion.identity;

		// Disable player object physics, halt it and make it invisible.
		var playerBody = zappedObject.GetComponent<Rigidbody2D>();
		playerBody.velocity = Vector2.zero;
		playerBody.angularVelocity = 0;
		playerBody.simulated = false;
		// Children whose names start with "Trail" stay active while the rest of the object is
		// hidden.
		foreach (Transform child in zappedObject.transform)
		{
			if (child.gameObject.name.StartsWith("Trail"))
			{
				continue;
			}

			child.gameObject.SetActive(false);
		}

		// Start coroutine that undoes everything after a specified effect time.
		StartCoroutine(WaitAndUndoMove(playerBody, splashEffect));
	}

	/// <summary>
	/// Undoes the effects of "Zap()" after a specified time.
	/// </summary>
	/// <returns>The and undo move.</returns>
	/// <param name="playerBody">Zapped player body.</param>
	/// <param name="effect">Effect.</param>
	private IEnumerator WaitAndUndoMove(Rigidbody2D playerBody, GameObject effect)
	{
		// The zapped object stays frozen and hidden for 3 seconds.
		yield return new WaitForSeconds(3.0f);
		
		playerBody.simulated = true;
		// All children are reactivated here, including the "Trail" ones skipped in Zap.
		foreach (Transform child in playerBody.transform) child.gameObject.SetActive(true);
		this.PoolDestroy(effect, 0);
		// Removing the object lets the fence zap it again on a later contact.
		zappedObjects.Remove(playerBody.gameObject);

		// One undo-last-move event is broadcast per zapped object.
		EventManager.GlobalEvents.BroadCastUndoLastMoveEvent();
	}

	/// <summary>
	/// Occurs when user changes a value in the editor.
	/// </summary>
	private void OnValidate()
	{
		UpdateBaselineIfChanged();
	}

	/// <summary>
	/// Updates this instance.
	/// </summary>
	private void Update()
	{
		if (Application.isEditor && !Application.isPlaying)
		{
			return;
		}

		// The line is re-randomized at most every 0.04 s (about 25 times a second), whatever the
		// frame rate.
		if (Time.time - previousRenderTime < 0.04f)
		{
			return;
		}

		previousRenderTime = Time.time;
		Randomize();
	}

	/// <summary>
	/// When the level is completed, this enables or disables the fence.
	/// </summary>
	private void OnGameplayTrigger()
	{
		// With RequiredTriggers of 0 or 1, every call toggles the fence. With 3, calls 1 and 2
		// only count down, call 3 toggles it, and every later call toggles again.
		if (RequiredTriggers > 1)
		{
			if (remainingTriggers > 0)
			{
				remainingTriggers--;
			}
			if (remainingTriggers > 0)
			{
				return;
			}
		}

		isOn = !isOn;
		// Particles play on both switching on and switching off.
		foreach (var p in particles) p.Play();

		lineRenderer.enabled = isOn;
		glowRenderer.enabled = isOn;
		lineCollider.enabled = isOn;
		for (int i = 0; i < audios.Length; i++)
		{
			audios[i].enabled = isOn;
		}
	}

	/// <summary>
	/// Randomizes the fence to create some lighting visual effects.
	/// </summary>
	private void Randomize()
	{
		for (int i = 0; i < line.Length; i++)
		{
			var randomOffset = Vector3.zero;
			// The endpoints stay fixed. Only interior points jitter, by up to ±0.3 in x and y.
			if (i != 0 && i < line.Length - 1)
			{
				randomOffset = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f),
					UnityEngine.Random.Range(-0.3f, 0.3f));
			}
			line[i] = Baseline[i] + randomOffset;
		}
		if (lineRenderer == null)
		{
			lineRenderer = GetComponent<LineRenderer>();
			glowRenderer = transform.Find("Glow").GetComponent<LineRenderer>();
		}
		lineRenderer.positionCount = line.Length;
		glowRenderer.positionCount = line.Length;
		lineRenderer.SetPositions(line);
		glowRenderer.SetPositions(line);
	}

	/// <summary>
	/// Calculates the baseline.
	/// </summary>
	/// <returns>The baseline.</returns>
	private Vector3[] CalculateBaseline()
	{
		var points = GetComponent<EdgeCollider2D>().points.Select(p => new Vector3(p.x, p.y)).ToArray();
		var lightPoints = new List<Vector3>();
		// A polyline with fewer than 3 points is drawn as a straight fence between its first and
		// last points.
		if (!Polyline || points.Length < 3)
		{
			// Straight fence. Make it more interesting by using many points along the fence.
			var a = points.First();
			var b = points.Last();
			// Example: a length of 6 gives 8 divisions, so interior points are added at 1/8
			// through 6/8, followed by b.
			var divisions = Mathf.Floor((a - b).magnitude / 0.75f);
			lightPoints.Add(a);
			for (float i = 1; i < divisions - 1; i++)
			{
				var pos = Vector3.Lerp(a, b, i / divisions);
				lightPoints.Add(pos);
			}
			lightPoints.Add(b);
		}
		else
		{
			// More than 2 points. Add points along each segment.
			var a = points.First();
			// On the first pass b equals a, so its near-zero length adds no interior points, only
			// the first point itself.
			foreach (var b in points)
			{
				// The small epsilon avoids zero-length segments, and the result is not floored.
				// Example: a length of 3 gives about 4.0013, so interior points go at i/4.0013 for
				// i = 1, 2, 3.
				var divisions = ((b - a).magnitude + 0.001f) / 0.75f;
				for (float i = 1; i < divisions - 1; i++)
				{
					var pos = Vector3.Lerp(a, b, i / divisions);
					lightPoints.Add(pos);
				}
				a = b;
				lightPoints.Add(b);
			}
		}

		return lightPoints.ToArray();
	}
}
