using UnityEngine;

/// <summary>
/// Paddle door that moves to one direction when triggered.
/// </summary>
public class PaddleDoor : MonoBehaviour, ITriggerTarget
{
	public float ClosedAngle;

    public float OpenAngle;

	public bool ReverseDirection;

	public int RequiredTriggers;

	public bool CanBeClosed;

	public float MotorSpeed = 400.0f;

	private HingeJoint2D[] joints;
	private bool isOpen;
	private int remainingTriggers;
	private bool isStopped;
	private bool isClosing;

	/// <summary>
	/// Returns true if the object has been activated by key object.
	/// </summary>
	public bool WasTriggered { get { return remainingTriggers == 0; } }

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start()
	{
		joints = GetComponentsInChildren<HingeJoint2D>();
		isOpen = false;
		isClosing = false;
		remainingTriggers = RequiredTriggers;
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if (isStopped) return;
		if (!isOpen)
		{
			// Stop motors when the door is closed.
			foreach (var joint in joints)
			{
				// The first joint that passes 80 degrees sets isStopped, which ends these checks
				// until the next open or close.
				if (Mathf.Abs(joint.transform.localRotation.eulerAngles.z) >= 80.0f)
				{
					var motor = joint.motor;
					motor.motorSpeed = 0;
					isStopped = true;
				}
			}
		}
		else
		{
			// Stop motors when the door is closed.
			foreach (var joint in joints)
			{
				if (Mathf.Abs(joint.transform.localRotation.eulerAngles.z) <= 10.0f)
				{
					var motor = joint.motor;
					motor.motorSpeed = 0;
					isStopped = true;
				}
			}
		}
	}

	/// <summary>
	/// Called when the planet is triggered. Starts motor.
	/// </summary>
	private void OnGameplayTrigger()
	{
		// Same counting as the gate: only the call that reaches zero acts, and so does every call
		// after it.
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

		OpenOrClose();
	}

	/// <summary>
	/// Changes open/close
	/// </summary>
	private void OpenOrClose()
	{
		// Once opened, a door without CanBeClosed ignores all further triggers.
		if (isOpen && !CanBeClosed)
		{
			return;
		}

		// gets sound
		var sfx = GetComponent<AudioSource>();
	 	
		// The sign alternates per joint so paired paddles swing opposite ways. Example: with two
		// joints and no reverse, the first goes to +90 and the second to -90.
		float direction = ReverseDirection ? -1.0f : 1.0f;
		sfx.PlayOneShot(sfx.clip);
		// This is read before isOpen flips, so it reflects the state before the current move.
		isClosing = isOpen;
		isStopped = false;
		foreach (HingeJoint2D joint in joints)
		{
			if (isClosing)
			{
				// Prevent door from moving through itself.
				joint.limits = new JointAngleLimits2D { min = 0, max = 0 };
			}
			else
			{
				// Equal min and max lock the joint at exactly ±90 degrees.
				joint.limits = new JointAngleLimits2D { min = direction * 90, max = direction * 90 };
			}
			var motor = joint.motor;
			motor.motorSpeed = direction * MotorSpeed;
			joint.motor = motor;
			direction *= -1.0f;
		}
		isOpen = !isOpen;
	}
}
