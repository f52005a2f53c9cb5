using System.Globalization;
using BRASATEC.Data.Cbc.Abstractions;
using BRASATEC.Files.Readers.Cbc.DualCsv;
using BRASATEC.Files.Readers.Cbc.SingleCsv;
using Xunit;

namespace BRASATEC.Tests
{
    public class WizardTests
    {
        private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de-DE");

        // Respondent 7, two tasks of two concepts and a none concept (levels 0).
        private const string ChoiceCsv = "Resp,Task,Concept,Brand,Price,Response\n"
            + "7,1,1,1,2,0\n7,1,2,2,1,1\n7,1,3,0,0,0\n"
            + "7,2,1,2,2,0\n7,2,2,1,1,0\n7,2,3,0,0,1\n"
            + "8,1,1,1,2,3\n";

        [Theory]
        [InlineData(ChoiceCsv, CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.Present)]
        [InlineData("1,1,1,1,2,60\n1,1,2,2,1,40\n", CbcChoiceTaskResponseType.ConstantSum, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("1,1,1,1,2,1\n1,1,2,2,1,1\n", CbcChoiceTaskResponseType.ConstantSum, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("1,1,1,1,2,1\n1,1,2,2,1,-1\n1,1,3,2,2,0\n", CbcChoiceTaskResponseType.BestWorst, CbcChoiceTaskNoneOption.NotPresent)]
        // Bad files give the defaults: text in a row, too few columns, no rows at all.
        [InlineData("1,1,1,1,2,2\n1,1,2,x,2,1\n1,1,3,0,0,0\n", CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("1,1,0,1\n1,1,0,-1\n", CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.NotPresent)]
        [InlineData("", CbcChoiceTaskResponseType.Choice, CbcChoiceTaskNoneOption.NotPresent)]
        public void CsvChoiceFileQuickChecks(string text, CbcChoiceTaskResponseType responseType, CbcChoiceTaskNoneOption none)
        {
            using (var folder = new TempFolder())
            {
                var file = folder.Write("choices.csv", text);
                Assert.Equal(responseType, CsvChoiceFile.GetResponseType(file, CultureInfo.InvariantCulture));
                Assert.Equal(none, CsvChoiceFile.GetQuickNoneOption(file, CultureInfo.InvariantCulture));
            }
        }

        [Fact]
        public void CsvChoiceFileReadsTheFileCultureAndNeverThrowsOnAMissingFile()
        {
            using (var folder = new TempFolder())
            {
                var file = folder.Write("choices.csv", "1;1;1;1;2;0,5\n1;1;2;0;0;0,5\n");
                Assert.Equal(CbcChoiceTaskResponseType.ConstantSum, CsvChoiceFile.GetResponseType(file, German));
                Assert.Equal(CbcChoiceTaskNoneOption.Present, CsvChoiceFile.GetQuickNoneOption(file, German));
                Assert.Equal(CbcChoiceTaskResponseType.Choice, CsvChoiceFile.GetResponseType(folder.File("none.csv"), German));
                Assert.Equal(CbcChoiceTaskNoneOption.NotPresent, CsvChoiceFile.GetQuickNoneOption(folder.File("none.csv"), German));
            }
        }

        [Theory]
        [InlineData("Version,Task,Concept,Brand,Price\n1,1,1,1,2\n1,1,2,2,1\n1,1,3,0,0\n2,1,1,2,2\n", true)]
        [InlineData("0,1,1,1,2\n0,1,2,0,0\n1,1,1,2,1\n1,1,2,1,2\n", true)]
        [InlineData("1,1,1,1,2\n1,1,2,2,1\n2,1,1,0,0\n", false)]
        [InlineData("1,1,1,1,2\n1,1,2,a,b\n1,1,3,0,0\n", false)]
        [InlineData("1,1\n1,2\n", false)]
        public void DualCsvDesignHasNoneOption(string design, bool expected)
        {
            using (var folder = new TempFolder())
            {
                Assert.Equal(expected, DualCsvChoiceFile.DesignHasNoneOption(folder.Write("design.csv", design), CultureInfo.InvariantCulture));
                Assert.False(DualCsvChoiceFile.DesignHasNoneOption(folder.File("missing.csv"), CultureInfo.InvariantCulture));
            }
        }
    }
}
