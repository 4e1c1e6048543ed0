public static class Utils
{
	/// <summary>
	/// The elements of source from start to end, both included.
	/// </summary>
	public static T[] Slice<T> (T[] source, int start, int end)
	{
		T[] result = new T[end - start + 1];
		System.Array.Copy (source, start, result, 0, result.Length);
		return result;
	}
}

namespace CyneVik
{
	public static class MyUtils
	{
		static readonly System.Random random = new System.Random ();

		public static T GetRandomElement<T> (T[] array)
		{
			return array [random.Next (array.Length)];
		}
	}
}
