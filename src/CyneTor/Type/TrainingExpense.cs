/*
 * Cost record whose material array has one slot per entry in ItemIdHelper.TRAINING_MATERIAL_IDS.
 */
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class TrainingExpense
    {
        public int modulo;
        public int[] materialQuantities = new int[ItemIdHelper.TRAINING_MATERIAL_IDS.Length];
        public int softCurrencyCost = int.MinValue;

        /// <summary>
        /// Zeroes the materials and modulo but leaves softCurrencyCost untouched; that field starts
        /// at int.MinValue.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < materialQuantities.Length; i++)
            {
                materialQuantities[i] = 0;
            }

            modulo = 0;
        }
    }
}
