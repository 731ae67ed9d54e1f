/*
 * Rolls the child ball to match the body's movement and briefly points the camera at the field
 * when the player hits it. Update only rolls the ball while the body is not stationary. Once it is
 * stationary, Update hands the camera back to Auto mode, but only after two seconds and only if
 * the camera still targets this field. The cameraFollow flag ignores further player hits until
 * that handback clears it.
 */
using UnityEngine;

/// <summary>
/// Merely a decorative vehicle on an orbit: soccer field.
/// </summary>
public class Soccer : MonoBehaviour
{
	Rigidbody2D body;
	Transform ball;
	float radius;
	AffectedByGravity affectedByGravity;
	GameplayCameraController gameplayCamera;
	Vector2 previousPosition;
	float cameraFollowStartTime;
	bool cameraFollow;

	/// <summary>
	/// Cache the components
	/// </summary>
	void Start ()
	{
		body = GetComponent<Rigidbody2D>();
		ball = transform.Find("Ball");
		radius = GetComponent<CircleCollider2D>().radius;
		affectedByGravity = GetComponent<AffectedByGravity>();
		previousPosition = body.position;
		gameplayCamera = GameObject.FindObjectOfType<GameplayCameraController>();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if (affectedByGravity.IsStationary)
		{
			if (cameraFollow && Time.time > cameraFollowStartTime + 2.0f && gameplayCamera.ObjectOfInterest == transform)
			{
				EventManager.GlobalEvents.BroadcastCameraModeChangeEvent(GameplayCameraController.CameraMode.Auto, null, false);
				cameraFollow = false;
			}
			return;
		}

		var diff = (previousPosition - body.position) / 10.0f;
		var dir = Vector3.Cross(new Vector3(0, 0, 1), diff);
		if (dir != Vector3.zero)
		{
			// The angle is the rolled arc over the radius, in degrees: moving 0.5 units gives a
			// diff of 0.05, and with a radius of 0.5 that is 0.1 rad, about 5.7°.
			var qRot = Quaternion.AngleAxis(diff.magnitude / radius * Mathf.Rad2Deg, dir);
			ball.rotation = qRot * ball.rotation;
		}

		previousPosition = body.position;
	}

	/// <summary>
	/// Switch camera mode if the player collides.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision)
	{
		if (cameraFollow || collision.gameObject.tag != "Player") return;

		cameraFollowStartTime = Time.time;
		cameraFollow = true;
		// The field is pushed with an impulse of size 6 along the collision's relative velocity.
		body.AddForce(collision.relativeVelocity.normalized * 6, ForceMode2D.Impulse);
		EventManager.GlobalEvents.BroadcastCameraModeChangeEvent(
			GameplayCameraController.CameraMode.ShowObjectOfInterest, transform, true);
	}
}
