using UnityEngine;

/// <summary>
/// Pushing this button triggers attached objects.
/// </summary>
public class PushButton : TriggerBase
{
	protected override bool ShowTargetOnCamera { get { return true; } }

	SVGImporter.SVGRenderer buttonRenderer;
	Color initialColor;
	Rigidbody2D buttonBody;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		buttonRenderer = transform.Find("Button").GetComponent<SVGImporter.SVGRenderer>();
		initialColor = buttonRenderer.color;
		buttonBody = transform.Find("Button").GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Check for collision to activate push button.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision)
	{
		// The impulse follows the button's local down, so it presses in whatever the button's
		// orientation.
		buttonBody.AddForce(transform.rotation * Vector2.down * 10, ForceMode2D.Impulse);
		var sfx = GetComponent<AudioSource>();
		sfx.PlayOneShot(sfx.clip);
		// The button is darkened to 40% of its original RGB with full opacity.
		buttonRenderer.color = new Color(initialColor.r * 0.4f, initialColor.g * 0.4f, initialColor.b * 0.4f,
											 1.0f);
		// This fires on every collision, not just the first.
		ActivateTrigger(false);
	}
}
