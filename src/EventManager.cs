using System;
using UnityEngine;

/// <summary>
/// Game-wide events: senders call the Broadcast methods of GlobalEvents, listeners subscribe to its events.
/// </summary>
public class EventManager {
    public static readonly EventManager GlobalEvents = new EventManager();

    public event Action<ModalDialogType> OnModalDialogOpened;
    public event Action OnCourseClear;
    public event Action OnUndoLastMove;
    public event Action<float, float> OnScreenShake;
    public event Action<GameplayCameraController.CameraMode, Transform, bool> OnCameraModeChange;
    public event Action<int> OnPhotonCollected;

    public void BroadCastModalDialogOpenedEvent(ModalDialogType dialog) {
        OnModalDialogOpened?.Invoke(dialog);
    }

    public void BroadcastCourseClearEvent() {
        OnCourseClear?.Invoke();
    }

    public void BroadCastUndoLastMoveEvent() {
        OnUndoLastMove?.Invoke();
    }

    public void BroadcastScreenShakeEvent(float strength, float duration) {
        OnScreenShake?.Invoke(strength, duration);
    }

    /// <summary>
    /// smooth: the camera eases to its new target; otherwise it jumps there.
    /// </summary>
    public void BroadcastCameraModeChangeEvent(GameplayCameraController.CameraMode mode, Transform objectOfInterest, bool smooth) {
        OnCameraModeChange?.Invoke(mode, objectOfInterest, smooth);
    }

    public void BroadcastPhotonCollectedEvent(int collectibles) {
        OnPhotonCollected?.Invoke(collectibles);
    }
}
