using System.Collections;
using UnityEngine;

/// <summary>
/// Beeps a message repeatedly in Morse code on its audio source while enabled.
/// </summary>
public class MorseCodeTransmitter : MonoBehaviour
{
	/// <summary>
	/// Length of a dot in seconds.
	/// </summary>
	public float UnitLength = 0.08f;

	private const string symbols = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

	private static readonly string[] codes =
	{
		".-", "-...", "-.-.", "-..", ".", "..-.", "--.", "....", "..", ".---", "-.-", ".-..", "--",
		"-.", "---", ".--.", "--.-", ".-.", "...", "-", "..-", "...-", ".--", "-..-", "-.--", "--..",
		"-----", ".----", "..---", "...--", "....-", ".....", "-....", "--...", "---..", "----."
	};

	/// <summary>
	/// Starts sending the text (letters, digits and spaces) over and over.
	/// </summary>
	public void BeginTransmission(string text)
	{
		StartCoroutine(Transmit(text + " "));
	}

	private IEnumerator Transmit(string text)
	{
		var sound = GetComponent<AudioSource>();
		while (true)
		{
			foreach (var c in text)
			{
				// A word gap is 7 units: 3 after the letter and 4 more here.
				if (c == ' ')
				{
					yield return new WaitForSeconds(4 * UnitLength);
					continue;
				}
				var index = symbols.IndexOf(c);
				if (index < 0) continue;
				foreach (var symbol in codes[index])
				{
					if (!enabled) yield break;
					sound.Play();
					yield return new WaitForSeconds((symbol == '.' ? 1 : 3) * UnitLength);
					sound.Stop();
					yield return new WaitForSeconds(UnitLength);
				}
				// A letter gap is 3 units: 1 after the symbol and 2 more here.
				yield return new WaitForSeconds(2 * UnitLength);
			}
		}
	}
}
