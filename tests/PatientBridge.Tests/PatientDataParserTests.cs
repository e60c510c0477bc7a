/*
 * Checks the static PatientDataParser helpers against sample German patient data. The helpers
 * split a name or a town line by its format, rewrite a birthday as day.month.year, map gender
 * texts to M or F, and join a street with its addon. Padded inputs come back trimmed. A failed
 * parse gives null from the two splitters and an empty string from the other helpers.
 */
using PatientBridge.Shared.Functions;
using Xunit;

namespace PatientBridge.Tests
{
    public class PatientDataParserTests
    {
        [Theory]
        [InlineData("Anna Maria Schmidt", NameFormats.FirstNameFirst, "Anna Maria", "Schmidt")]
        [InlineData("Schmidt Anna Maria", NameFormats.LastNameFirst, "Anna Maria", "Schmidt")]
        [InlineData(" Schmidt ,  Anna ", NameFormats.LastNameWithSeperator, "Anna", "Schmidt")]
        public void ParseName_splits_by_format(string text, NameFormats format, string firstName, string lastName)
        {
            // The result is a two-item array with the first name before the last name, whatever
            // order the text used. In the first two rows only the last or the first word is the
            // last name, so the two-word first name stays together.
            Assert.Equal(new[] { firstName, lastName }, PatientDataParser.ParseName(text, format));
        }

        [Theory]
        [InlineData("Schmidt Anna", NameFormats.LastNameWithSeperator)]
        [InlineData(null, NameFormats.FirstNameFirst)]
        public void ParseName_without_separator_gives_null(string text, NameFormats format)
        {
            // A missing comma under LastNameWithSeperator fails the same way as null text does:
            // the result is null, not an array of empty names.
            Assert.Null(PatientDataParser.ParseName(text, format));
        }

        [Theory]
        [InlineData(" 03/14/1980 ", "MM/dd/yyyy", "14.03.1980")]
        [InlineData("14.03.1980", "yyyy-MM-dd", "")]
        [InlineData(null, "dd.MM.yyyy", "")]
        [InlineData("14.03.1980", null, "")]
        public void ParseBirthday_writes_matching_dates_as_day_month_year(string text, string format, string expected)
        {
            // A date that fits the format comes back as dd.MM.yyyy, so " 03/14/1980 " read with
            // MM/dd/yyyy gives 14.03.1980. A text that does not fit, a null text or a null format
            // all give an empty string.
            Assert.Equal(expected, PatientDataParser.ParseBirthday(text, format));
        }

        [Theory]
        [InlineData(" männlich ", "M")]
        [InlineData("WEIBLICH", "F")]
        [InlineData("divers", "")]
        [InlineData(null, "")]
        public void ParseGender_matches_texts_ignoring_case(string text, string expected)
        {
            // The expected texts are compared without regard to case after trimming, so "WEIBLICH"
            // matches "Weiblich". Anything else, including null, gives an empty string.
            Assert.Equal(expected, PatientDataParser.ParseGender(text, "Männlich", "Weiblich"));
        }

        [Theory]
        [InlineData(" Hauptstraße 12 ", " a ", "Hauptstraße 12 a")]
        [InlineData(" Hauptstraße 12 ", null, "Hauptstraße 12")]
        public void ParseStreet_joins_the_addon(string street, string addon, string expected)
        {
            // The trimmed addon follows the trimmed street after one space; a null addon leaves
            // the street alone.
            Assert.Equal(expected, PatientDataParser.ParseStreet(street, addon));
        }

        [Theory]
        [InlineData("83646 Bad Tölz", TownFormats.ZipFirst)]
        [InlineData("Bad Tölz 83646", TownFormats.TownFirst)]
        [InlineData("Bad Tölz , 83646", TownFormats.TownWithSeperator)]
        public void ParseTownAndZipCode_splits_by_format(string text, TownFormats format)
        {
            // For every format the town comes first and the zip code second, and the comma and its
            // spaces are dropped.
            Assert.Equal(new[] { "Bad Tölz", "83646" }, PatientDataParser.ParseTownAndZipCode(text, format));
        }

        [Fact]
        public void ParseTownAndZipCode_without_separator_gives_null()
        {
            Assert.Null(PatientDataParser.ParseTownAndZipCode("Bad Tölz 83646", TownFormats.TownWithSeperator));
        }
    }
}
