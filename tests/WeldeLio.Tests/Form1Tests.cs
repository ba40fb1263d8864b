using System.Linq;
using System.Text.RegularExpressions;
using WeldeLio.Stubs;
using Xunit;

namespace WeldeLio.Tests
{
    public class Form1Tests
    {
        const string Information = "[ユーザー情報取得]", TokenCreated = "[トークン作成]", Tariff = "[運賃表登録]",
            Profile = "[プロファイル登録]", Calc = "[運賃計算]", TokenDeleted = "[トークン削除]";
        /// <summary>
        /// These patterns are matched against entries with white space removed, so the key and its
        /// code sit side by side. Failed matches any code whose first digit is 1 to 9.
        /// </summary>
        const string Failed = "\"errorCode\":[1-9]", Succeeded = "\"errorCode\":0";

        /// <summary>
        /// The log's entries of one step in order, each with its white space taken out, so that
        /// its JSON reads on one line. Every entry ends with an empty line.
        /// </summary>
        static string[] Entries(string log, string step)
        {
            return Regex.Split(log, @"\r?\n\r?\n").Where(e => e.StartsWith(step)).Select(e => Regex.Replace(e, @"\s", "")).ToArray();
        }

        static string Click(string button, string password = FareService.Password, System.Action<FareService> setup = null)
        {
            // The run ends once a token deletion shows in the log.
            return FormRunner.ClickOnService(button, password, setup, text => text.Contains(TokenDeleted));
        }

        [Fact]
        public void UnreachableServiceIsLogged()
        {
            // The port FreeUrl returns has nothing listening, so the job's first request fails.
            // The run therefore waits for an exception in the log rather than for a token
            // deletion.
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
            var log = Click(button);

            var calcs = Entries(log, Calc);
            // Batches and calc entries are paired in order, so each test must give one string per
            // logged calc.
            Assert.Equal(batches.Length, calcs.Length);
            for (var i = 0; i < batches.Length; i++) Assert.Contains(batches[i], calcs[i]);
            Assert.Matches(Succeeded, Entries(log, TokenDeleted).Single());
        }

        // With one token allowed, the second job can take its token only once the first has deleted its own.
        [Fact]
        public void ClickDuringARunWaitsForItsEnd()
        {
            var log = FormRunner.ClickOnService("buttonCalcParcel", FareService.Password, service => service.MaxToken = 1,
                text => text.Contains("profile170") && text.Contains(TokenDeleted), "buttonCalcArea");

            // The "[" prefix takes every step entry of both jobs, so no step, token creation
            // included, may fail under the one-token limit.
            Assert.All(Entries(log, "["), entry => Assert.Matches(Succeeded, entry));
            Assert.Equal(2, Entries(log, Calc).Length);
            Assert.Single(Entries(log, TokenDeleted));
        }

        [Fact]
        public void WrongPasswordEndsCodeJobBeforeTheTry()
        {
            var log = FormRunner.ClickOnService("buttonCalcCode", "wrong", null, text => text.Contains(TokenCreated));

            Assert.Matches(Failed, Entries(log, Information).Single());
            Assert.Matches(Failed, Entries(log, TokenCreated).Single());
            Assert.Empty(Entries(log, Tariff));
            Assert.Empty(Entries(log, TokenDeleted));
        }

        [Fact]
        public void WrongPasswordStopsParcelJobAtTheFirstUploadAndDeletesTheToken()
        {
            var log = Click("buttonCalcParcel", "wrong");

            Assert.Matches(Failed, Entries(log, Tariff).Single());
            Assert.Empty(Entries(log, Profile));
            Assert.Empty(Entries(log, Calc));
            Assert.Single(Entries(log, TokenDeleted));
        }

        [Fact]
        public void NoCalcRecordAllowedSendsNoCalcAndDeletesTheToken()
        {
            var log = Click("buttonCalcArea", setup: service => service.MaxCalcRecord = 0);

            Assert.Empty(Entries(log, Calc));
            Assert.Matches(Succeeded, Entries(log, TokenDeleted).Single());
        }

        [Fact]
        public void CalcCountLimitRefusesTheSecondBatchAndDeletesTheToken()
        {
            // The first batch of four records brings the count to 4. The next two would make 6,
            // past the limit of 5, so the second calc is answered with code 3.
            var log = Click("buttonCalcArea", setup: service => service.MaxCalcCount = 5);

            var calcs = Entries(log, Calc);
            Assert.Equal(2, calcs.Length);
            Assert.Contains("\"fares\":[500,720,1000,1220]", calcs[0]);
            Assert.Matches(Failed, calcs[1]);
            Assert.Matches(Succeeded, Entries(log, TokenDeleted).Single());
        }
    }
}
