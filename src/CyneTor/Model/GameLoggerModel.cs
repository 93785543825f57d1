/*
 * Holds a DataClassifier of IEntry records; Reset and Destroy leave it unchanged.
 */
using Valmetec.Model;
using CyneTor.Type;

namespace CyneTor.Model
{
	public class GameLoggerModel : IModel
	{
		public DataClassifier<IEntry> data = new DataClassifier<IEntry>();

		public void Reset()
		{
		}

		public void Destroy()
		{
		}
	}
}
