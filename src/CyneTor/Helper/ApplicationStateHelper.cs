namespace CyneTor.Helper
{
    using System.Reflection;
    using CyneTor.Type.Enum;

    //<summary>Application state helper</summary>
    public static class ApplicationStateHelper
    {
        /// <summary>The declared name of a state id: the first name of its value, the others being aliases (ToString may give any of them).</summary>
        public static string GetName(int stateId)
        {
            foreach (FieldInfo field in typeof(ApplicationStateEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // The unboxing cast needs int as the underlying type of ApplicationStateEnum, or
                // it throws InvalidCastException.
                if ((int)field.GetValue(null) == stateId)
                {
                    return field.Name;
                }
            }

            // An unknown id comes back as its digits; for example, 42 gives "42".
            return stateId.ToString();
        }
    }
}
