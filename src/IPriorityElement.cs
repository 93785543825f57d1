/// <summary>
/// Exposes a read-only integer priority that implementers can be ranked by.
/// </summary>
public interface IPriorityElement {
	int priority { get; }
}
