using System.Collections;
using UnityEngine;

/// <summary>
/// Base of objects that trigger their target objects.
/// </summary>
public abstract class TriggerBase : MonoBehaviour
{
	public GameObject[] Targets;

	private bool wasActivated;

	/// <summary>
	/// If true, the camera briefly shows the first target when triggered.
	/// </summary>
	protected virtual bool ShowTargetOnCamera { get { return false; } }

	/// <summary>
	/// Sends OnGameplayTrigger to the targets. With onlyOnce, only the first call does.
	/// </summary>
	protected void ActivateTrigger(bool onlyOnce)
	{
		if (onlyOnce && wasActivated) return;
		wasActivated = true;
		foreach (var target in Targets)
		{
			target.SendMessage("OnGameplayTrigger");
		}
		if (ShowTargetOnCamera && Targets.Length > 0)
		{
			StartCoroutine(ShowTarget(Targets[0].transform));
		}
	}

	/// <summary>
	/// Turns the camera to the target, and back to auto after 2 s.
	/// </summary>
	private IEnumerator ShowTarget(Transform target)
	{
		EventManager.GlobalEvents.BroadcastCameraModeChangeEvent(
			GameplayCameraController.CameraMode.ShowObjectOfInterest, target, true);
		yield return new WaitForSeconds(2.0f);
		EventManager.GlobalEvents.BroadcastCameraModeChangeEvent(
			GameplayCameraController.CameraMode.Auto, null, false);
	}
}
