/*
 * Records a training level range plus a lazily filled map from level to expense.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class TrainingSolution
    {
        public int startLevel;
        public int stopLevel;

        private Dictionary<int, TrainingExpense> _trainingExpenses = new Dictionary<int, TrainingExpense>();

        /// <summary>
        /// Creates and stores an empty expense the first time a level is asked for. Any level
        /// returns a non-null object, and repeated calls for that level get the same instance.
        /// </summary>
        public TrainingExpense GetTrainingExpenseAtLevel(int level)
        {
            if (!_trainingExpenses.ContainsKey(level))
            {
                _trainingExpenses[level] = new TrainingExpense();
            }

            return _trainingExpenses[level];
        }
    }
}
