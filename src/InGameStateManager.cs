using UnityEngine;

/// <summary>
/// Progress of the course being played, read when the course is cleared.
/// </summary>
public class InGameStateManager : MonoBehaviour {
    public bool RockyFinished;
    public bool IsCarryingSuitcase;
    public bool SatelliteDestroyed;

    public int Collectibles;
    public int CollectiblesTotal;

    public int Shots;
    public int Par;
}
