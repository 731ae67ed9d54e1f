using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Merely a decorative, floating spacecraft.
/// </summary>
public class Spacecraft : MonoBehaviour
{
	MorseCodeTransmitter morse;
	RangeIndicator rangeIndicator;
	Transform arm;
	Transform enteringAstronaut;
	Animator armAnimator;
	InGameStateManager state;

	/// <summary>
	/// Returns the range of the indicator.
	/// </summary>
	public float Range { get { return rangeIndicator.Range; } }

	/// <summary>
	/// Returns true if the craft is busy.
	/// </summary>
	public bool IsBusy { get; private set; }

	/// <summary>
	/// Init references.
	/// </summary>
	void Start()
	{
		state = GameObject.FindObjectOfType<InGameStateManager>();
		arm = transform.Find("Arm");
		armAnimator = GetComponent<Animator>();
		enteringAstronaut = arm.Find("EnteringAstronaut");
		rangeIndicator = GetComponentInChildren<RangeIndicator>();
		morse = transform.Find("Radio").GetComponent<MorseCodeTransmitter>();
		var callSign = "S" + gameObject.GetInstanceID();
		morse.BeginTransmission("CQ CQ CQ DE " + callSign + " K");
	}

	/// <summary>
	/// Starts picking up the given astronaut.
	/// </summary>
	public void PickUpAstronaut(Transform astronaut)
	{
		// The craft is marked busy before the coroutine starts and stays busy for its full 2 s.
		IsBusy = true;
		StartCoroutine(PickupAstronautAndIncrementScore(astronaut));
	}

	/// <summary>
	/// Animation that replaces the astronaut as a floating collectible with
	/// one that is shown to hover around the spacecraft. Updates the score.
	/// </summary>
	private IEnumerator PickupAstronautAndIncrementScore(Transform astronaut)
	{
		// The floating collectible disappears immediately, before the arm animation.
		astronaut.gameObject.SetActive(false);

		// Adjust the spacecraft arm and animate it to grab the astronaut.
		var diff = astronaut.position - this.transform.position;
		this.arm.transform.right = diff.normalized;
		// The offset is measured after the arm is rotated above, so these two lines must stay in
		// this order.
		this.arm.transform.position = astronaut.position - (this.enteringAstronaut.position - this.arm.transform.position);
		this.enteringAstronaut.rotation = astronaut.rotation;
		armAnimator.SetTrigger("PickUp");
		
		yield return new WaitForSeconds(1.5f);

		// Increment collectible count
		this.state.Collectibles++;
		EventManager.GlobalEvents.BroadcastPhotonCollectedEvent(this.state.Collectibles);
		yield return new WaitForSeconds(0.5f);
		IsBusy = false;
	}
}
