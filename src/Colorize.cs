using UnityEngine;

/// <summary>
/// Darkens its SVG renderer by a value that changes over time.
/// </summary>
public class Colorize : MonoBehaviour
{
	/// <summary>
	/// From 0 (no tint) to 1 (black).
	/// </summary>
	public float Value;

	/// <summary>
	/// Change of Value per second.
	/// </summary>
	public float ValueOverTime;

	private SVGImporter.SVGRenderer svgRenderer;

	private void Start()
	{
		svgRenderer = GetComponent<SVGImporter.SVGRenderer>();
	}

	private void Update()
	{
		Value = Mathf.Clamp01(Value + ValueOverTime * Time.deltaTime);
		var color = Color.Lerp(Color.white, Color.black, Value);
		color.a = svgRenderer.color.a;
		svgRenderer.color = color;
	}
}
