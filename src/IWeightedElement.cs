/// <summary>
/// Interface for weighted elements.
/// </summary>
/// <typeparam name="T">The type of element that is weighted.</typeparam>
public interface IWeightedElement<T>
{
	/// <summary>
	/// Gets the weight of this element.
	/// </summary>
	public float Weight { get; }

	/// <summary>
	/// Gets the element that is being weighted.
	/// </summary>
	public T Value { get; }
}
