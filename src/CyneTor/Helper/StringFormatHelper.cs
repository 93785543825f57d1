/*
 * Builds display strings for quantities, fractions, stats, durations and large numbers. Every
 * method that formats text first clears one shared static StringBuilder and then returns a new
 * string, so no builder content carries over between calls.
 */
using System;
using System.Text;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.Helper
{
    public static class StringFormatHelper
    {
        private static StringBuilder _stringBuilder = new StringBuilder();
        private static readonly string SEPARATOR = "/";

        public static string GetItemQuantityCap(ItemTypeEnum itemType, int itemQuantity, int cap = 0)
        {
            _stringBuilder.Length = 0;
            _stringBuilder.Append(itemQuantity);
            if (itemType == ItemTypeEnum.ENERGY)
            {
                // Only energy shows its cap. Energy 5 with cap 10 gives "5", then the
                // KeywordHelper separator, then "10"; other types give just "5".
                _stringBuilder.Append(KeywordHelper.SEPARATOR).Append(cap.ToString());
            }

            return _stringBuilder.ToString();
        }

        public static string GetFractionFormat(string part1, string part2)
        {
            _stringBuilder.Length = 0;
            _stringBuilder.Append(part1).Append(SEPARATOR).Append(part2);
            return _stringBuilder.ToString();
        }

        public static string GetItemTypeName(ItemTypeEnum type)
        {
            // Underscores are removed before CURRENCY, so a name shaped like X_CURRENCY becomes X.
            return type.ToString().Replace("_", string.Empty)
                .Replace("CURRENCY", string.Empty);
        }

        public static string ToStatFormat(float value, bool isPercentage, int nbDecimal)
        {
            _stringBuilder.Length = 0;
            // With zero decimals the value is treated as a fraction and shown as whole percent
            // points: 0.24 becomes 24, or "24%" with isPercentage. Any other nbDecimal rounds the
            // raw value to two places, so 0.2456 becomes 0.25.
            if (nbDecimal == 0)
            {
                _stringBuilder.Append(Mathf.RoundToInt(value * 100));
            }
            else
            {
                double roundedValue = Math.Round(value, 2); //VALUE IN FORMAT 0.24f
                _stringBuilder.Append(roundedValue);
            }

            if (isPercentage)
            {
                _stringBuilder.Append('%');
            }

            return _stringBuilder.ToString();
        }

        public static string SecondToTime(int seconds)
        {
            _stringBuilder.Length = 0;
            int valToPush = 0;
            int remainingTime = seconds;
            int nbUnit = 0;
            // Emits at most two units, largest first, with a trailing space after d, h or m. For
            // example, 90061 gives "1d 1h " and 125 gives "2m 5s". Reaching seconds ends the
            // string at once, and zero or negative input gives an empty string.
            while (remainingTime > 0 && nbUnit < 2)
            {
                if (remainingTime >= 86400) //days
                {
                    valToPush = remainingTime / 86400;
                    _stringBuilder.Append(valToPush).Append("d ");
                    remainingTime -= valToPush * 86400;
                    nbUnit++;
                }
                else if (remainingTime >= 3600) //hour
                {
                    valToPush = remainingTime / 3600;
                    _stringBuilder.Append(valToPush).Append("h ");
                    remainingTime -= valToPush * 3600;
                    nbUnit++;
                }
                else if (remainingTime >= 60) //minute
                {
                    valToPush = remainingTime / 60;
                    _stringBuilder.Append(valToPush).Append("m ");
                    remainingTime -= valToPush * 60;
                    nbUnit++;
                }
                else
                {
                    return _stringBuilder.Append(remainingTime).Append("s").ToString();
                }
            }

            return _stringBuilder.ToString();
        }

        public static string SecondToTimeTimerFormat(int seconds)
        {
            _stringBuilder.Length = 0;
            int valToPush = 0;
            valToPush = seconds / 60;
            _stringBuilder.Append(valToPush.ToString("00")).Append(":");
            // Minutes are not capped at 59: 125 gives "02:05" and 6000 gives "100:00".
            return _stringBuilder.Append((seconds - valToPush * 60).ToString("00")).ToString();
        }

        public static string LargeNumberFormat(double value)
        {
            _stringBuilder.Length = 0;
            if (value == 0)
            {
                _stringBuilder.Append((double) value);
                return _stringBuilder.ToString();
            }

            // This is the digit count minus one, so 123456 gives 5. Values below 100000, including
            // fractions below 1, print unchanged.
            int decimalCount = (int) Math.Floor(Math.Log10(value));

            // From 100000 up, the value is scaled down by a power of 1000 and truncated to four
            // significant digits. For 123456 the scale is 1000, and 123.456 truncated to one
            // decimal gives "123.4K"; 1234567 gives "1.234M". From 10^15 up, no suffix is added.
            if (decimalCount < 5)
            {
                _stringBuilder.Append((double) value);
            }
            else
            {
                // Divide by the power of 1000 matching the magnitude.
                double scale = Math.Pow(10, (decimalCount / 3) * 3);

                // Scale the number down and truncate it.
                _stringBuilder.Append(Truncate(value / scale, 3 - (decimalCount % 3)).ToString("G4"));

                // Append the magnitude suffix.
                switch (decimalCount / 3)
                {
                    case 1:
                        _stringBuilder.Append("K");
                        break;
                    case 2:
                        _stringBuilder.Append("M");
                        break;
                    case 3:
                        _stringBuilder.Append("B");
                        break;
                    case 4:
                        _stringBuilder.Append("T");
                        break;
                }
            }

            return _stringBuilder.ToString();
        }

        public static double Truncate(double value, int digits)
        {
            double multiplier = Math.Pow(10, digits);
            // Cuts toward zero instead of rounding: Truncate(1.239, 2) gives 1.23, and
            // Truncate(-1.239, 2) gives -1.23.
            return Math.Truncate(value * multiplier) / multiplier;
        }
    }
}
