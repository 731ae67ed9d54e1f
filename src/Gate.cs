using UnityEngine;

/// <summary>
/// Moves to the side when key object gets to the specified target.
/// </summary>
public class Gate : MonoBehaviour, ITriggerTarget
{
	public int RequiredTriggers;

	private SliderJoint2D joint;
	private int remainingTriggers;
	private Rigidbody2D girder;
	private AudioSource audioSource;

	/// <summary>
	/// Returns true if the object has been activated by key object.
	/// </summary>
	public bool WasTriggered { get { return remainingTriggers == 0; } }

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start()
	{
		audioSource = transform.GetComponentInChildren<AudioSource>();
		girder = transform.Find("SlidingGate").GetComponent<Rigidbody2D>();
		joint = transform.Find("SlidingGate").GetComponent<SliderJoint2D>();
		remainingTriggers = RequiredTriggers;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// Called when the planet is triggered. Starts motor.
	/// </summary>
	private void OnGameplayTrigger()
	{
		// Same counting as the fence: only the call that brings the count to zero moves the gate,
		// and so does every call after it.
		if (RequiredTriggers > 0)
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

		MoveGate();
	}

	private void MoveGate()
	{
		// The motor speed is negated and its torque kept, so each move reverses the gate's sliding
		// direction.
		var oldMotor = joint.motor;
		joint.motor = new JointMotor2D
		{
			maxMotorTorque = oldMotor.maxMotorTorque,
			motorSpeed = oldMotor.motorSpeed * -1.0f
		};

		// Play sound and wake up the girder if sleeping.
		audioSource.Play();
		// A sleeping body would not respond to the changed motor.
		girder.WakeUp();
	}
}
