/// <summary>
/// An object that reacts to gameplay triggers.
/// </summary>
public interface ITriggerTarget
{
	/// <summary>
	/// Returns true if the object has been triggered.
	/// </summary>
	bool WasTriggered { get; }
}
