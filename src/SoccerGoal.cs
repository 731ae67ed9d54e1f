using UnityEngine;

/// <summary>
/// A goal in an orbiting soccer field planet.
/// </summary>
public class SoccerGoal : TriggerBase
{
	protected override bool ShowTargetOnCamera { get { return true; } }

	/// <summary>
	/// When something other than the player enters the goal, activate trigger.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Players cannot score. Any other collider fires the trigger on every entry.
		if (collision.gameObject.tag == "Player")
		{
			return;
		}
		ActivateTrigger(false);
	}
}
