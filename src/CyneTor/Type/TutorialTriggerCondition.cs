/*
 * Stores an expected item and value and reports whether a given input matches them by turning
 * IComparable.CompareTo results into booleans. The item check always tests equality. The value
 * check uses the condition passed to the constructor: Equals, Greater or Minus.
 */
using CyneTor.Enum;
using System;

namespace CyneTor.Type
{
    public class TutorialTriggerCondition<T, U> : ITutorialTriggerCheck where T : IComparable where U : IComparable
    {
        public T item;
        public U value;

        public delegate bool CheckDelegate(int compareValue);

        private CheckDelegate checkItem;
        private CheckDelegate checkValue;

        public TutorialTriggerCondition(T item, U value, CyneTor.Enum.TutorialTriggerCondition condition)
        {
            this.item = item;
            this.value = value;
            SetDelegate(condition);
        }

        public bool EqualsCheck(int compareValue)
        {
            return compareValue == 0;
        }

        /// <summary>
        /// CompareTo is called on the stored value, so Minus is true when the stored value is below
        /// the argument. With value 5, CheckValue(7) evaluates 5.CompareTo(7) &lt; 0, which is
        /// true.
        /// </summary>
        public bool MinusCheck(int compareValue)
        {
            return compareValue < 0;
        }

        public bool GreaterCheck(int compareValue)
        {
            return compareValue > 0;
        }

        /// <summary>
        /// When the condition is none of the three, checkValue stays unset and any CheckValue call
        /// throws NullReferenceException. Calling this again replaces the value check.
        /// </summary>
        public void SetDelegate(CyneTor.Enum.TutorialTriggerCondition condition)
        {
            if (condition == CyneTor.Enum.TutorialTriggerCondition.Equals)
            {
                checkValue = EqualsCheck;
            }
            else if (condition == CyneTor.Enum.TutorialTriggerCondition.Greater)
            {
                checkValue = GreaterCheck;
            }
            else if (condition == CyneTor.Enum.TutorialTriggerCondition.Minus)
            {
                checkValue = MinusCheck;
            }

            checkItem = EqualsCheck;
        }

        #region Easy read-write access to item and value
        /// <summary>
        /// The argument is boxed to object. The built-in int, float, uint, string and bool
        /// CompareTo(object) implementations throw ArgumentException for a different type, so only
        /// the overload matching T works for those types.
        /// </summary>
        public bool CheckItem(int item)
        {
            return checkItem(this.item.CompareTo(item));
        }

        public bool CheckItem(float item)
        {
            return checkItem(this.item.CompareTo(item));
        }

        public bool CheckItem(uint item)
        {
            return checkItem(this.item.CompareTo(item));
        }

        public bool CheckItem(string item)
        {
            return checkItem(this.item.CompareTo(item));
        }

        public bool CheckItem(bool item)
        {
            return checkItem(this.item.CompareTo(item));
        }

        /// <summary>
        /// The same type rule applies with U. For example, with U as int, CheckValue(2.5f) throws
        /// rather than returning false.
        /// </summary>
        public bool CheckValue(int value)
        {
            return checkValue(this.value.CompareTo(value));
        }

        public bool CheckValue(float value)
        {
            return checkValue(this.value.CompareTo(value));
        }

        public bool CheckValue(uint value)
        {
            return checkValue(this.value.CompareTo(value));
        }

        public bool CheckValue(string value)
        {
            return checkValue(this.value.CompareTo(value));
        }

        public bool CheckValue(bool value)
        {
            return checkValue(this.value.CompareTo(value));
        }
        #endregion
    }
}
