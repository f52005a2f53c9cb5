/*
 * Checks how a demographic CSV file is read through DemographicData and DemographicFile, and how
 * respondent filters select respondents by their demographic answers. Files are written into a
 * temporary folder and parsed with the invariant culture from InvariantSettings, so decimals use a
 * point whatever the machine's culture. The filter tests work on plain answer arrays, in which
 * filter variable n is element n - 1. They cover qualification, the summary text, error queries
 * and an XML round trip.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using BRASATEC.Data.RespondentFilters.Abstractions;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Legacy.Demographics;
using Xunit;
using FilterInfo = BRASATEC.Desktop.Data.RespondentFilterInfo.RespondentFilterInfo;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Supplies the culture DemographicData parses with; the invariant culture keeps 34.5 a number
    /// on any machine.
    /// </summary>
    internal class InvariantSettings : IApplicationSettings
    {
        public CultureInfo CurrentCulture => CultureInfo.InvariantCulture;
    }

    public class DemographicsTests
    {
        /// <summary>
        /// A header row followed by three respondents. The first column is the respondent ID and is
        /// not a variable, so Age and Region are the two variables.
        /// </summary>
        private const string Labelled = "ID,Age,Region\n1,34.5,1\n2,41,3\n3,29,2\n";

        /// <summary>
        /// The settings are set in the initializer, before SetDemographicFile, so the file is
        /// parsed with them when the labels and categories are read from the result.
        /// </summary>
        private static DemographicData Data(string file)
        {
            var data = new DemographicData { ApplicationSettings = new InvariantSettings() };
            data.SetDemographicFile(file);
            return data;
        }

        /// <summary>
        /// Keeps the messages of one error type, in the order QueryErrors returns them.
        /// </summary>
        private static string[] Errors(ISupportErrorQueries target, ErrorQueryType type) =>
            target.QueryErrors().Where(e => e.Type == type).Select(e => e.Message).ToArray();

        [Fact]
        public void ReadsALabelledFile()
        {
            using (var folder = new TempFolder())
            {
                var data = Data(folder.Write("demo.csv", Labelled));

                Assert.Equal(new[] { "Age", "Region" }, data.DemographicLabels);
                // Categories are known right after SetDemographicFile, before ReadDemographicFile
                // is called. They are -1 for Age, whose values include 34.5, and 3 for Region,
                // whose values are 1, 3 and 2.
                Assert.Equal(new[] { -1, 3 }, data.DemographicCategories);
                // ReadDemographicFile loads the rows that GetRespondent later looks up by their ID
                // text.
                data.ReadDemographicFile(CancellationToken.None);
                Assert.True(data.GetRespondent("2", out var answers));
                // Answers leave the ID out, so respondent 2's row 2,41,3 gives 41 and 3. An ID
                // that is not in the file, such as 9, gives false.
                Assert.Equal(new[] { 41.0, 3 }, answers);
                Assert.False(data.GetRespondent("9", out _));
                Assert.True(DemographicFile.Open(data.DemographicsFile, CultureInfo.InvariantCulture, CancellationToken.None).HasLabels);
                Assert.Empty(((ISupportErrorQueries)data).QueryErrors());
            }
        }

        [Fact]
        public void AFileWithoutLabelsGetsDefaultOnes()
        {
            using (var folder = new TempFolder())
            {
                // The first row is all numbers, so it is read as data and both rows count as
                // respondents.
                var file = folder.Write("demo.csv", "1,34.5,1\n2,41,3\n");
                var demographics = DemographicFile.Open(file, CultureInfo.InvariantCulture, CancellationToken.None);

                Assert.False(demographics.HasLabels);
                Assert.Equal(2, demographics.NumRespondents);
                // Default labels are numbered from 1 for the columns after the ID.
                Assert.Equal(new[] { "Variable1", "Variable2" }, demographics.VariableLabels);
                Assert.Contains("does not contain labels", DemographicFile.Analyze(file, CultureInfo.InvariantCulture, CancellationToken.None));
                Assert.Equal(new[] { "Variable1", "Variable2" }, Data(file).DemographicLabels);

                // Text IDs, exponents and blank values still make a data row, not a header.
                file = folder.Write("text.csv", "r1,3.4e1,\nr2,41,3\n");
                demographics = DemographicFile.Open(file, CultureInfo.InvariantCulture, CancellationToken.None);
                Assert.Equal((false, 2), (demographics.HasLabels, demographics.NumRespondents));
            }
        }

        [Fact]
        public void ErrorQueriesNameAMissingFileAWrongExtensionAndALockedFile()
        {
            using (var folder = new TempFolder())
            {
                // A missing file and a wrong extension are Critical, while a locked file is only a
                // Warning; each case gives a single message of its type.
                Assert.Contains("does not exist", Errors(Data(folder.File("missing.csv")), ErrorQueryType.Critical).Single());
                Assert.Contains("*.csv", Errors(Data(folder.Write("demo.txt", Labelled)), ErrorQueryType.Critical).Single());
                var file = folder.Write("demo.csv", Labelled);
                // FileShare.None keeps the file locked while this stream is open, so Data(file)
                // finds it in use. The lock ends with the using block.
                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    Assert.Contains("open in another application", Errors(Data(file), ErrorQueryType.Warning).Single());
                }
                // With no file set, there is nothing to report.
                Assert.Empty(((ISupportErrorQueries)new DemographicData()).QueryErrors());
            }
        }
    }

    public class RespondentFilterTests
    {
        [Theory]
        [InlineData(RespondentFilterComparator.Equal, 3, true, false)]
        [InlineData(RespondentFilterComparator.NotEqual, 3, false, true)]
        [InlineData(RespondentFilterComparator.GreaterThan, 2, true, false)]
        [InlineData(RespondentFilterComparator.LessThan, 3, false, true)]
        [InlineData(RespondentFilterComparator.GreaterThanEqual, 3, true, false)]
        [InlineData(RespondentFilterComparator.LessThanOrEqual, 3, true, true)]
        public void QualifiesByEachComparator(RespondentFilterComparator comparator, double value, bool passesThree, bool passesTwo)
        {
            var filters = new FilterInfo { Enabled = true };
            filters.AddRespondentFilter(2, comparator, value);

            Assert.Equal(passesThree, filters.IsQualified(new[] { 0, 3.0 }));
            Assert.Equal(passesTwo, filters.IsQualified(new[] { 0, 2.0 }));
            // A NaN answer passes NotEqual alone, matching C# comparisons, where NaN compares
            // false to everything except with !=.
            Assert.Equal(comparator == RespondentFilterComparator.NotEqual, filters.IsQualified(new[] { 0, double.NaN }));
        }

        [Fact]
        public void AllValidFiltersMustPassAndInvalidOnesAreSkipped()
        {
            // Filters start disabled, so the first check qualifies 20 even though it fails Age >
            // 30.
            var filters = new FilterInfo();
            filters.AddRespondentFilter(1, RespondentFilterComparator.GreaterThan, 30);
            filters.AddRespondentFilter(2, RespondentFilterComparator.Equal, 1);
            // Variable 0 names no variable, and the filter on variable 2 sets no compare value.
            // Both are skipped, so Equal 5 never rejects anyone.
            filters.AddRespondentFilter(0, RespondentFilterComparator.Equal, 5);
            filters.AddRespondentFilter(new RespondentFilter { Variable = 2 });

            Assert.True(filters.IsQualified(new[] { 20, 2.0 }));
            filters.Enabled = true;
            // Both valid filters must hold: 20 fails > 30, 2 fails = 1, and only 40 with 1 passes
            // both.
            Assert.False(filters.IsQualified(new[] { 20, 1.0 }));
            Assert.False(filters.IsQualified(new[] { 40, 2.0 }));
            Assert.True(filters.IsQualified(new[] { 40, 1.0 }));
        }

        [Fact]
        public void SummaryNamesTheVariablesOfTheDemographicFile()
        {
            using (var folder = new TempFolder())
            {
                var data = new DemographicData { ApplicationSettings = new InvariantSettings() };
                data.SetDemographicFile(folder.Write("demo.csv", "ID,Age,Region\n1,34.5,1\n"));
                var filters = new FilterInfo();
                filters.AddRespondentFilter(1, RespondentFilterComparator.GreaterThanEqual, 30);
                filters.AddRespondentFilter(2, RespondentFilterComparator.NotEqual, 3);
                filters.AddRespondentFilter(new RespondentFilter());
                // The adapter gives the filters the labels of the file's variables, so variable 1
                // reads as 'Age' and variable 2 as 'Region'.
                var variables = new DemographicVariableInfoAdapter(data);

                // While the filters are disabled, the summary is the fixed text ending in None,
                // whatever filters exist.
                Assert.Equal("Respondent filters: None", filters.GetFilterSummary(true, variables));
                filters.Enabled = true;
                // The empty filter is left out, and the two valid ones are joined by a comma with
                // no space.
                Assert.Equal("'Age' >= 30,'Region' <> 3", filters.GetFilterSummary(false, variables));
            }
        }

        [Fact]
        public void ErrorQueriesWarnOfInvalidOrMissingFilters()
        {
            var filters = new FilterInfo();
            filters.AddRespondentFilter(new RespondentFilter { Variable = 1 });
            filters.AddRespondentFilter(new RespondentFilter { CompareValue = 2 });
            // Disabled filters report nothing, even when they are invalid.
            Assert.Empty(filters.QueryErrors());

            filters.Enabled = true;
            var errors = filters.QueryErrors().ToArray();
            Assert.All(errors, e => Assert.Equal(ErrorQueryType.Warning, e.Type));
            // There is one warning per invalid filter, in the order they were added. The first
            // filter has a variable but no value; the second has a value but no variable.
            Assert.Contains("empty or invalid value", errors[0].Message);
            Assert.Contains("does not specify a variable", errors[1].Message);

            // Enabled filters with none defined give a single warning.
            Assert.Contains("none are defined", new FilterInfo { Enabled = true }.QueryErrors().Single().Message);
        }

        [Fact]
        public void FiltersRoundTripThroughXml()
        {
            var filters = new FilterInfo { Enabled = true };
            filters.AddRespondentFilter(3, RespondentFilterComparator.LessThanEqual, 2.5);
            // The empty filter does not come back from the round trip, so the copy holds two
            // filters, variables 3 and 1, in the order they were added.
            filters.AddRespondentFilter(new RespondentFilter());
            filters.AddRespondentFilter(1, RespondentFilterComparator.NotEqual, -1);
            var serializer = new XmlSerializer(typeof(FilterInfo));
            var xml = new StringWriter();
            serializer.Serialize(xml, filters);

            var copy = (FilterInfo)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.True(copy.Enabled);
            Assert.Equal(new[] { 3, 1 }, copy.Filters.Select(f => f.Variable));
            Assert.Equal(RespondentFilterComparator.LessThanEqual, copy.Filters[0].Comparator);
            Assert.Equal(RespondentFilterComparator.NotEqual, copy.Filters[1].Comparator);
            Assert.Equal(new[] { 2.5, -1 }, copy.Filters.Select(f => f.CompareValue));
        }
    }
}
