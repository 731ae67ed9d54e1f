using UnityEngine;

/// <summary>
/// Body moved by gravity; tells when it has come to rest.
/// </summary>
public class AffectedByGravity : MonoBehaviour
{
	/// <summary>
	/// Returns true if the body has (almost) stopped.
	/// </summary>
	public bool IsStationary { get { return GetComponent<Rigidbody2D>().velocity.magnitude < 0.1f; } }
}
