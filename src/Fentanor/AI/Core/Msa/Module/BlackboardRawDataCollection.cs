using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// This class is purely a local device so we don't get loaded twice
    /// the same values when reading a file: It helps for filling global default values.
    /// </summary>
    [System.Serializable]
    public class BlackboardRawDataCollection
    {
        /// <summary>
        /// The list starts empty, never null, so readers can iterate it without a check.
        /// </summary>
        public List<BlackboardRawData> rawList = new List<BlackboardRawData>();
    }
}
