using System;
using System.Globalization;

namespace PatientBridge.Shared.Functions
{
    /// <summary>
    /// Splits and normalizes the texts read from the other program's window. Every method takes
    /// null or empty text, since a provider answers null for a control it cannot find.
    /// </summary>
    public static class PatientDataParser
    {
        /// <summary>
        /// Returns { firstName, lastName }, or null when the text has no separator of the format.
        /// </summary>
        public static string[] ParseName(string text, NameFormats nameFormat)
        {
            text = text?.Trim() ?? "";
            switch (nameFormat)
            {
                case NameFormats.FirstNameFirst:
                    return SplitAt(text, text.LastIndexOf(' '), false);
                case NameFormats.LastNameFirst:
                    return SplitAt(text, text.IndexOf(' '), true);
                default:
                    return SplitAt(text, text.IndexOf(','), true);
            }
        }

        /// <summary>
        /// Returns the date as dd.MM.yyyy when the text matches dateFormat exactly, else "".
        /// </summary>
        public static string ParseBirthday(string text, string dateFormat)
        {
            DateTime date;
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(dateFormat) ||
                !DateTime.TryParseExact(text.Trim(), dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return "";
            }

            return date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns "M" or "F" when the text equals maleText or femaleText, ignoring case, else "".
        /// </summary>
        public static string ParseGender(string text, string maleText, string femaleText)
        {
            text = text?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            if (string.Equals(text, maleText, StringComparison.OrdinalIgnoreCase))
            {
                return "M";
            }
            if (string.Equals(text, femaleText, StringComparison.OrdinalIgnoreCase))
            {
                return "F";
            }

            return "";
        }

        public static string ParseStreet(string street, string addon)
        {
            return ((street ?? "").Trim() + " " + (addon ?? "").Trim()).Trim();
        }

        /// <summary>
        /// Returns { town, zip }, or null when the text has no separator of the format.
        /// </summary>
        public static string[] ParseTownAndZipCode(string text, TownFormats townFormat)
        {
            text = text?.Trim() ?? "";
            switch (townFormat)
            {
                case TownFormats.ZipFirst:
                    return SplitAt(text, text.IndexOf(' '), true);
                case TownFormats.TownFirst:
                    return SplitAt(text, text.LastIndexOf(' '), false);
                default:
                    return SplitAt(text, text.IndexOf(','), false);
            }
        }

        /// <summary>
        /// Splits the text around the separator at index into two trimmed parts, the part after it
        /// first when afterFirst is set; null when there is no separator.
        /// </summary>
        private static string[] SplitAt(string text, int index, bool afterFirst)
        {
            if (index < 0)
            {
                return null;
            }

            string before = text.Substring(0, index).Trim();
            string after = text.Substring(index + 1).Trim();

            return afterFirst ? new[] { after, before } : new[] { before, after };
        }
    }
}
