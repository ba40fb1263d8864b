using System.Text.RegularExpressions;
using WeldeLio.Stubs;
using Xunit;

namespace WeldeLio.Tests
{
    public class Form1Tests
    {
        const string Calc = "[運賃計算]", TokenDeleted = "[トークン削除]";

        /// <summary>The log with its white space taken out, so JSON reads on one line.</summary>
        static string Compact(string log)
        {
            return Regex.Replace(log, @"\s", "");
        }

        static int Count(string log, string step)
        {
            return Regex.Matches(log, Regex.Escape(step)).Count;
        }

        [Fact]
        public void UnreachableServiceIsLogged()
        {
            var log = FormRunner.Click(FormRunner.FreeUrl(), "demo", "demo", "buttonCalcParcel",
                text => text.Contains("Exception"));

            Assert.Contains("System.Net.Http.HttpRequestException", log);
        }

        // The fares are worked out by hand from the files in src/Data, one string a batch.
        [Theory]
        [InlineData("buttonCalcTsumiawase", "\"distances\":[100,7,100,7],\"fares\":[1500,3200,1650,3520]")]
        [InlineData("buttonCalcParcel", "\"fares\":[1280,1220,1250,1910]", "\"fares\":[2430,3390]")]
        [InlineData("buttonCalcArea", "\"fares\":[500,720,1000,1220]", "\"fares\":[550,1870]")]
        [InlineData("buttonCalcCode", "\"fares\":[500,1010,520,330]", "\"fares\":[150,1500]")]
        public void JobLogsTheFaresOfTheShippedFiles(string button, params string[] batches)
        {
            var log = Compact(FormRunner.ClickOnService(button, FareService.Password, null, text => text.Contains(TokenDeleted)));

            Assert.Equal(batches.Length, Count(log, Calc));
            var at = 0;
            foreach (var batch in batches)
            {
                at = log.IndexOf(batch, at);
                Assert.True(at > 0, batch + " is not in the log: " + log);
            }
            Assert.Matches("\\[トークン削除\\][^\\[]*\"errorCode\":0", log);
        }
    }
}
