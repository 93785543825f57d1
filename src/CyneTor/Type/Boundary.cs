/*
 * Holds a min, a max and a value that are read-only after construction; the constructor stores
 * them as given without clamping value into range.
 */
namespace CyneTor.Type
{
	public class Boundary
	{
		private int _min;
		private int _max;
		private int _value;

		public Boundary(int min, int max, int value)
		{
			_min = min;
			_max = max;
			_value = value;
		}

		public int min { get { return _min; } }
		public int max { get { return _max; } }
		public int value { get { return _value; } }
	}
}
