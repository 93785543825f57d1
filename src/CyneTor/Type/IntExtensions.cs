/*
 * Converts an int to Roman numerals using only X, IX, V, IV and I, greedily subtracting the
 * largest value that fits. 0 returns "0" and negative numbers return an empty string; values of 40
 * and above simply repeat X, so 49 gives XXXXIX.
 */
using System.Text;

namespace CyneTor.Type
{
    public static class IntExtensions
    {
        public static string ToRoman(this int str)
        {
			int i = str;
            StringBuilder sb = new StringBuilder();
            if (str == 0) return "0";

            while (i > 0)
            {
                if (i >= 10)
                {
                    i -= 10;
                    sb.Append("X");
                }
                else if (i >= 9)
                {
                    i -= 9;
                    sb.Append("IX");
                }
                else if (i >= 5)
                {
                    i -= 5;
                    sb.Append("V");
                }
                else if (i >= 4)
                {
                    i -= 4;
                    sb.Append("IV");
                }
                else
                {
                    i--;
                    sb.Append("I");
                }
            }
            return sb.ToString();
        }
    }
}
