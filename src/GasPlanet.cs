using UnityEngine;

/// <summary>
/// Planet made out of gas that objects can pass through.
/// </summary>
public class GasPlanet : MonoBehaviour
{
	public AudioClip[] SplashSounds;
	public GameObject SplashEffect;

	private AudioSource sfx;
	private float previousSplash;
	private bool playerInside;

	/// <summary>
	/// Cache sound.
	/// </summary>
	private void Start()
	{
		sfx = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Play environment sounds and effects when the player hits the planet.
	/// </summary>
	/// <param name="collision">Collision.</param>
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Player")
		{
			// The ambient sound starts only on the player's first entry and keeps playing until
			// the player exits.
			if (!playerInside) sfx.Play();
			playerInside = true;
		}
		// A splash is attempted for every collider that enters, not just the player.
		var contactPoint = PhysicsHelper.CalculateContactPoint(collision);
		CreateSplash(contactPoint);
	}

	/// <summary>
	/// Play environment sounds and effects when the player leaves the planet.
	/// </summary>
	/// <param name="collision">Collision.</param>
	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.tag == "Player")
		{
			sfx.Stop();
			playerInside = false;
		}

		var contactPoint = PhysicsHelper.CalculateContactPoint(collision);
		CreateSplash(contactPoint);
	}

	/// <summary>
	/// Create splash at collision location
	/// </summary>
	/// <param name="position">Position.</param>
	private void CreateSplash(Vector3 position)
	{
		// Splashes are limited to one per 0.5 s.
		if (Time.time - previousSplash < 0.5f)
		{
			return;
		}
		previousSplash = Time.time;

		if (SplashEffect != null)
		{
			// Instantiate the effect at the contact point and rotate to face away from planet
			var normal = position - transform.position;
			var splash = this.PoolInstantiate(SplashEffect, position,
				Quaternion.identity, transform) as GameObject;
			splash.transform.position = position;
			// The splash's up vector points from the planet centre out through the contact point.
			splash.transform.up = normal;
		}

		if (SplashSounds.Length == 0) return;

		// Pick a sound randomly
		var sound = UnityEngine.Random.Range(0, SplashSounds.Length);
		sfx.PlayOneShot(SplashSounds[sound]);
	}
}
