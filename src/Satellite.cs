using UnityEngine;

/// <summary>
/// Merely a decorative, floating satellite.
/// </summary>
public class Satellite : MonoBehaviour
{
	/// <summary>
	/// Returns true if the satellite radio is destroyed.
	/// </summary>
	public bool IsBroken { get { return fragile.IsBroken; } }

	private Fragile fragile;
	private MorseCodeTransmitter morse;
	private AffectedByGravity affectedByGravity;
	private GameplayCameraController gameplayCamera;
	private float cameraFollowStartTime;
	private bool cameraFollow;
	private bool isDead;

	/// <summary>
	/// Initialize satellite data.
	/// </summary>
	void Start ()
	{
		// GetComponentInParent also searches Radio's ancestors, so Fragile may sit on the
		// satellite itself.
		fragile = transform.Find("Radio").GetComponentInParent<Fragile>();
		morse = transform.Find("Radio").GetComponent<MorseCodeTransmitter>();
		gameplayCamera = GameObject.FindObjectOfType<GameplayCameraController>();
		affectedByGravity = GetComponent<AffectedByGravity>();
		// Building the call sign from the instance ID gives each satellite in a scene a different
		// name.
		var callSign = "S" + gameObject.GetInstanceID();
		morse.BeginTransmission("CQ CQ CQ DE " + callSign + " K");
	}

	/// <summary>
	/// Updates satellite simulation.
	/// </summary>
	void Update ()
	{
		// The camera returns to auto only once the satellite is at rest, at least 2 s have passed,
		// and the camera still focuses on it.
		if (affectedByGravity.IsStationary && cameraFollow &&
		    Time.time > cameraFollowStartTime + 2.0f && gameplayCamera.ObjectOfInterest == transform)
		{
			EventManager.GlobalEvents.BroadcastCameraModeChangeEvent(
				GameplayCameraController.CameraMode.Auto, null, false);
			cameraFollow = false;
		}

		if (isDead)
		{
			return;
		}

		// Destruction is reported once. isDead stops repeats, while the camera check above still
		// runs.
		if (IsBroken)
		{
			GameObject.FindObjectOfType<InGameStateManager>().SatelliteDestroyed = true;
			morse.enabled = false;
			isDead = true;
			return;
		}
	}

	/// <summary>
	/// Switch camera mode if the player collides.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision)
	{
		// Non-player hits and repeat hits while the camera is already following are ignored.
		if (cameraFollow || collision.gameObject.tag != "Player") return;

		cameraFollowStartTime = Time.time;
		cameraFollow = true;
		EventManager.GlobalEvents.BroadcastCameraModeChangeEvent(
			GameplayCameraController.CameraMode.ShowObjectOfInterest, transform, true);
	}
}
