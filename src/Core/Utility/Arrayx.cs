/// <summary>
/// Returns a new array one longer, with item at index; index must lie in 0..Length.
/// </summary>
public static class Arrayx
{
	public static T[] InsertAt<T>(this T[] array, T item, int index)
	{
		T[] result = new T[array.Length + 1];
		System.Array.Copy(array, 0, result, 0, index);
		result[index] = item;
		System.Array.Copy(array, index, result, index + 1, array.Length - index);
		return result;
	}
}
