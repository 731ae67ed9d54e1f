using UnityEngine;

/// <summary>
/// Moves the camera after the player or an object of interest, and shakes it.
/// </summary>
public class GameplayCameraController : MonoBehaviour
{
	/// <summary>
	/// Auto follows the player; ShowObjectOfInterest follows ObjectOfInterest.
	/// </summary>
	public enum CameraMode { Auto, ShowObjectOfInterest }

	/// <summary>
	/// How fast the smooth movement eases toward the target.
	/// </summary>
	public float SmoothSpeed = 3.0f;

	private CameraMode mode;
	private bool smooth;
	private Vector3 position;
	private float shakeStrength;
	private float shakeEndTime;

	/// <summary>
	/// The object shown in ShowObjectOfInterest mode.
	/// </summary>
	public Transform ObjectOfInterest { get; private set; }

	private void Start()
	{
		position = transform.position;
		EventManager.GlobalEvents.OnCameraModeChange += OnCameraModeChange;
		EventManager.GlobalEvents.OnScreenShake += OnScreenShake;
	}

	private void OnDestroy()
	{
		EventManager.GlobalEvents.OnCameraModeChange -= OnCameraModeChange;
		EventManager.GlobalEvents.OnScreenShake -= OnScreenShake;
	}

	private void OnCameraModeChange(CameraMode newMode, Transform objectOfInterest, bool smoothMove)
	{
		mode = newMode;
		ObjectOfInterest = objectOfInterest;
		smooth = smoothMove;
	}

	private void OnScreenShake(float strength, float duration)
	{
		shakeStrength = strength / 100.0f;
		shakeEndTime = Time.time + duration;
	}

	/// <summary>
	/// Follows the target in x and y, then adds the shake offset.
	/// </summary>
	private void Update()
	{
		var target = mode == CameraMode.Auto ? GameObject.FindGameObjectWithTag("Player").transform : ObjectOfInterest;
		var goal = new Vector3(target.position.x, target.position.y, position.z);
		position = smooth ? Vector3.Lerp(position, goal, SmoothSpeed * Time.deltaTime) : goal;
		var shake = Vector3.zero;
		if (Time.time < shakeEndTime)
		{
			shake = new Vector3(Random.Range(-shakeStrength, shakeStrength), Random.Range(-shakeStrength, shakeStrength));
		}
		transform.position = position + shake;
	}
}
