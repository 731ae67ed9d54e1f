using UnityEngine;

/// <summary>
/// Planet follows a trajectory
/// </summary>
public class FollowRoute : MonoBehaviour, ITriggerTarget
{
	public AnimationCurve Route;

	[Range(10, 200)]
	public float Distance;

	public float TravelTime;

	public bool Reverse;

	public float Mass;

	public bool AlwaysMoving;

	private bool isMoving;
	private float currentTime;
	private Vector3 startPoint;
	private float speed;
	private Rigidbody2D movingBody;
	private Vector3 velocity;
	private LookAtVelocity lookAt;
	private Fragile fragile;

	/// <summary>
	/// Returns true if movement has been triggered.
	/// </summary>
	public bool WasTriggered { get { return isMoving; } }

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		currentTime = 0.0f;
		isMoving = AlwaysMoving;
		startPoint = transform.position;
		// Speed is the fraction of the route covered per second. A TravelTime of 0 gives a speed
		// of 0, which avoids dividing by zero and leaves the planet at the route start.
		speed = TravelTime == 0.0f ? 0.0f : 1.0f / TravelTime;
		movingBody = GetComponentInChildren<Rigidbody2D>();
		lookAt = GetComponentInChildren<LookAtVelocity>();
		fragile = GetComponentInChildren<Fragile>();
	}

	/// <summary>
	/// Update physics.
	/// </summary>
	private void FixedUpdate()
	{
		if (fragile != null && fragile.IsBroken)
		{
			enabled = false;
			return;
		}

		if (!isMoving)
		{
			// While idle, the velocity is zeroed every physics step so that collisions cannot
			// drift the planet.
			movingBody.velocity = Vector2.zero;
			return;
		}

		if (currentTime < 1.0f)
		{
			currentTime = Mathf.Clamp01(currentTime + Time.deltaTime * speed);
			var r = transform.position;
			// The route is rotated by the object's current z rotation on every step.
			var rot = Quaternion.AngleAxis(transform.rotation.eulerAngles.z, Vector3.forward);
			if (Reverse)
			{
				r = startPoint + rot * GetPositionOnRoute(1.0f - currentTime);
			}
			else
			{
				r = startPoint + rot * GetPositionOnRoute(currentTime);
			}
			// This velocity drives both the look direction and the impulse given to colliding
			// bodies.
			velocity = (r - transform.position) * speed;
			if (lookAt != null)
			{
				lookAt.UseOverride = true;
				lookAt.VelocityOverride = velocity * 20.0f;
			}
			transform.position = r;
		}
		else
		{
			// At the end of a leg the planet stops unless AlwaysMoving is set. The next leg runs
			// in the opposite direction.
			isMoving = AlwaysMoving;
			velocity = Vector3.zero;
			currentTime = 0.0f;
			Reverse = !Reverse;
		}
	}

	/// <summary>
	/// Deflect collisions
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision)
	{
		collision.rigidbody.AddForce(velocity * Mass, ForceMode2D.Impulse);
	}

	/// <summary>
	/// Calculate the position on the route
	/// </summary>
	/// <returns>The position on route.</returns>
	/// <param name="time">Time.</param>
	private Vector3 GetPositionOnRoute(float time)
	{
		// The curve value gives x and the time gives y, both scaled by Distance. Example: time
		// 0.5, curve 0.2 and Distance 100 give (20, 50) before rotation.
		return new Vector3(Route.Evaluate(time), time) * Distance;
	}

	/// <summary>
	/// Called when triggered by a key object.
	/// </summary>
	private void OnGameplayTrigger()
	{
		isMoving = true;
	}

	/// <summary>
	/// Used to visualize the trajectory in Unity.
	/// </summary>
	private void OnDrawGizmos()
	{
		// Before Start runs, startPoint is zero, so the gizmo draws from the current position.
		var startPoint = this.startPoint != Vector3.zero ? this.startPoint : transform.position;
		var prevPoint = startPoint;
		var rot = Quaternion.AngleAxis(transform.rotation.eulerAngles.z, Vector3.forward);
		for (float f = 0.0f; f < 1.0f; f += 0.02f)
		{
			var nextPoint = startPoint + rot * GetPositionOnRoute(f);
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(prevPoint, nextPoint);
			prevPoint = nextPoint;
		}
		var lastPoint = startPoint + rot * GetPositionOnRoute(1.0f);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(prevPoint, lastPoint);
	}
}
