/*
 * Drives a fare calculation service from a Windows form. Each button follows the same sequence on
 * one shared HttpClient: set the credential header, read the account limits, create a token and
 * add it as a header, upload the tariff and profile files (plus a distance file for one kind), run
 * the calculation in batches, then delete the token. The default request headers are shared state,
 * so runs are serialized by a semaphore. Every request and reply is written to the log box as
 * indented JSON, and any exception ends the run with its text in the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace WeldeLio
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// One static client serves every run, so the headers set by a run stay on it until the
        /// next run clears them; the five-minute timeout bounds each single request.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = new TimeSpan(0, 5, 0) };

        /// <summary>
        /// Runs take turns with the shared client, so a click during a run waits for it to end
        /// instead of replacing its headers and token.
        /// </summary>
        private static readonly SemaphoreSlim runLock = new SemaphoreSlim(1, 1);

        public Form1()
        {
            InitializeComponent();

            // The service URL comes from the application config key "Url"; every request builds
            // its address from whatever the text box holds when the call is made.
            textBoxUrl.Text = System.Configuration.ConfigurationManager.AppSettings["Url"];            
        }

        /// <summary>
        /// Builds the credential and token headers, registers a tariff, a distance table and a
        /// profile from files under the startup path, then calculates fares in batches of the
        /// account's record limit.
        /// </summary>
        private async void ButtonCalcTsumiawase_Click(object sender, EventArgs e)
        {
            // The wait sits outside the try, so the finally releases only a slot this handler
            // actually holds.
            await runLock.WaitAsync();
            try
            {
                // The log is cleared only once the lock is held, so a waiting click does not wipe
                // the log of the run in progress.
                textBoxLog.Text = "";

                // サーバー認証情報設定
                client.DefaultRequestHeaders.Clear();
                // User name and password are joined with a colon, encoded as UTF-8 and sent
                // Base64-encoded in a custom header; clearing first drops any token header left by
                // the previous run.
                var byteArray = Encoding.UTF8.GetBytes(textBoxUserName.Text + ":" + textBoxPassword.Text);
                client.DefaultRequestHeaders.Add("X-ACT-Authorization", Convert.ToBase64String(byteArray));

                // ユーザー情報を取得し、一度に登録できる運賃表・距離表・プロファイルの件数と一度に指定できる計算件数の上限を把握する
                var informationResponse = await GetUserInformation();

                // トークン採番
                var tokenResponse = await CreateToken();
                // トークンはありったけ利用できるわけではないので確認は行わない

                // サーバー認証情報・トークン情報設定
                client.DefaultRequestHeaders.Add("X-MIREVIO-Token", tokenResponse.Token);

                // Any step that returns false leaves through the return, and the finally still
                // deletes the token while its header is still set.
                try
                {
                    // 運賃表登録
                    if (false == await AddTariff(Path.Combine(Application.StartupPath, @"Data\Tariff\tsumiawase110.txt"))) return;

                    // 距離表登録
                    if (false == await AddDistance(Path.Combine(Application.StartupPath, @"Data\Distance\distance1000.txt"))) return;

                    // プロファイル登録
                    if (false == await AddProfile(Path.Combine(Application.StartupPath, @"Data\Profile\tsumiawase110.txt"))) return;

                    // 積合せ運賃計算
                    if (false == await CalcTsumiawase(informationResponse.MaxCalcRecord)) return;
                }
                finally
                {
                    // トークン削除
                    await DeleteToken();
                }
            }
            catch (Exception ex)
            {
                // File, network and JSON errors from any step all end up here, after the log lines
                // already written.
                textBoxLog.Text += ex.ToString();
            }
            finally
            {
                runLock.Release();
            }
        }

        /// <summary>
        /// Runs the same header and token sequence as the other buttons but registers only a tariff
        /// and a profile before the batched calculation.
        /// </summary>
        private async void ButtonCalcParcel_Click(object sender, EventArgs e)
        {
            await runLock.WaitAsync();
            try
            {
                textBoxLog.Text = "";

                // サーバー認証情報設定
                client.DefaultRequestHeaders.Clear();
                // The credentials are read from the text boxes at click time, so edits between
                // runs take effect on the next click.
                var byteArray = Encoding.UTF8.GetBytes(textBoxUserName.Text + ":" + textBoxPassword.Text);
                client.DefaultRequestHeaders.Add("X-ACT-Authorization", Convert.ToBase64String(byteArray));

                // ユーザー情報を取得し、一度に登録できる運賃表・距離表・プロファイルの件数と一度に指定できる計算件数の上限を把握する
                var informationResponse = await GetUserInformation();

                // トークン採番
                var tokenResponse = await CreateToken();
                // トークンはありったけ利用できるわけではないので確認は行わない

                // サーバー認証情報・トークン情報設定
                client.DefaultRequestHeaders.Add("X-MIREVIO-Token", tokenResponse.Token);

                // Returning false from a registration stops the remaining steps, and the token is
                // still deleted.
                try
                {
                    // 運賃表登録
                    if (false == await AddTariff(Path.Combine(Application.StartupPath, @"Data\Tariff\parcel141.txt"))) return;

                    // プロファイル登録
                    if (false == await AddProfile(Path.Combine(Application.StartupPath, @"Data\Profile\parcel140.txt"))) return;

                    // 宅配運賃計算
                    if (false == await CalcParcel(informationResponse.MaxCalcRecord)) return;
                }
                finally
                {
                    // トークン削除
                    await DeleteToken();
                }
            }
            catch (Exception ex)
            {
                textBoxLog.Text += ex.ToString();
            }
            finally
            {
                runLock.Release();
            }
        }

        /// <summary>
        /// Uses the same sequence as the parcel button, with different tariff and profile files and
        /// a different calculation.
        /// </summary>
        private async void ButtonCalcArea_Click(object sender, EventArgs e)
        {
            await runLock.WaitAsync();
            try
            {
                textBoxLog.Text = "";

                // サーバー認証情報設定
                client.DefaultRequestHeaders.Clear();
                var byteArray = Encoding.UTF8.GetBytes(textBoxUserName.Text + ":" + textBoxPassword.Text);
                client.DefaultRequestHeaders.Add("X-ACT-Authorization", Convert.ToBase64String(byteArray));

                // ユーザー情報を取得し、一度に登録できる運賃表・距離表・プロファイルの件数と一度に指定できる計算件数の上限を把握する
                var informationResponse = await GetUserInformation();

                // トークン採番
                var tokenResponse = await CreateToken();
                // トークンはありったけ利用できるわけではないので確認は行わない

                // サーバー認証情報・トークン情報設定
                client.DefaultRequestHeaders.Add("X-MIREVIO-Token", tokenResponse.Token);

                try
                {
                    // 運賃表登録
                    if (false == await AddTariff(Path.Combine(Application.StartupPath, @"Data\Tariff\area170.txt"))) return;

                    // プロファイル登録
                    if (false == await AddProfile(Path.Combine(Application.StartupPath, @"Data\Profile\area170.txt"))) return;

                    // 地域別運賃計算
                    if (false == await CalcArea(informationResponse.MaxCalcRecord)) return;
                }
                finally
                {
                    // トークン削除
                    await DeleteToken();
                }
            }
            catch (Exception ex)
            {
                textBoxLog.Text += ex.ToString();
            }
            finally
            {
                runLock.Release();
            }
        }

        /// <summary>
        /// Unlike the other buttons, this run stops when token creation reports a nonzero error
        /// code.
        /// </summary>
        private async void ButtonCalcCode_Click(object sender, EventArgs e)
        {
            await runLock.WaitAsync();
            try
            {
                textBoxLog.Text = "";

                // サーバー認証情報設定
                client.DefaultRequestHeaders.Clear();
                var byteArray = Encoding.UTF8.GetBytes(textBoxUserName.Text + ":" + textBoxPassword.Text);
                client.DefaultRequestHeaders.Add("X-ACT-Authorization", Convert.ToBase64String(byteArray));

                // ユーザー情報を取得し、一度に登録できる運賃表・距離表・プロファイルの件数と一度に指定できる計算件数の上限を把握する
                var informationResponse = await GetUserInformation();

                // トークン採番
                var tokenResponse = await CreateToken();
                if(tokenResponse.ErrorCode != 0)
                {
                    // This return comes before the inner try, so no delete request is sent; the
                    // outer finally still releases the lock.
                    return;
                }

                // サーバー認証情報・トークン情報設定
                client.DefaultRequestHeaders.Add("X-MIREVIO-Token", tokenResponse.Token);

                try
                {
                    // 運賃表登録
                    if (false == await AddTariff(Path.Combine(Application.StartupPath, @"Data\Tariff\code180.txt"))) return;
                    
                    // プロファイル登録
                    if (false == await AddProfile(Path.Combine(Application.StartupPath, @"Data\Profile\code180.txt"))) return;

                    // 特殊コード運賃計算
                    if (false == await CalcCode(informationResponse.MaxCalcRecord)) return;
                }
                finally
                {
                    // トークン削除
                    await DeleteToken();
                }
            }
            catch (Exception ex)
            {
                textBoxLog.Text += ex.ToString();
            }
            finally
            {
                runLock.Release();
            }
        }

        // ユーザー情報を取得(戻り値はNULLにならない)
        private async Task<GetInformationResponse> GetUserInformation()
        {
            // Adding the trailing slash when it is missing lets the URL be entered with or without
            // it, for example ".../api" and ".../api/" both give ".../api/information".
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "information";
            var httpResponse = await client.GetAsync(url);
            // The body is parsed whatever the HTTP status; errors are read from its errorCode
            // field.
            var responseJsonObj = JsonSerializer.Deserialize<GetInformationResponse>(await httpResponse.Content.ReadAsStringAsync());
            OutputLog("[ユーザー情報取得]", url, httpResponse, responseJsonObj);
            return responseJsonObj;
        }

        // トークン採番(戻り値はNULLにならない)
        private async Task<CreateTokenResponse> CreateToken()
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "token";
            // The token is created by a POST with no body.
            var httpResponse = await client.PostAsync(url, null);
            var responseJsonObj = JsonSerializer.Deserialize<CreateTokenResponse>(await httpResponse.Content.ReadAsStringAsync());
            OutputLog("[トークン作成]", url, httpResponse, responseJsonObj);
            return responseJsonObj;
        }

        // 運賃表をサーバーに登録
        private async Task<Boolean> AddTariff(string filePath)
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "tariff";
            // The file is sent as raw bytes with no parsing; a missing file throws here and is
            // logged by the click handler.
            var content = new ByteArrayContent(File.ReadAllBytes(filePath));
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            var httpResponse = await client.PostAsync(url, content);
            var response = JsonSerializer.Deserialize<BaseResponse>(await httpResponse.Content.ReadAsStringAsync());
            OutputLog("[運賃表登録]", url, httpResponse, response);
            // Success is decided only by errorCode being zero in the reply body.
            return (0 == response.ErrorCode);
        }

        // 距離表をサーバーに登録
        private async Task<Boolean> AddDistance(string filePath)
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "distance";
            // Same upload pattern as AddTariff, posted to the distance endpoint.
            var content = new ByteArrayContent(File.ReadAllBytes(filePath));
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            var httpResponse = await client.PostAsync(url, content);
            var response = JsonSerializer.Deserialize<BaseResponse>(await httpResponse.Content.ReadAsStringAsync());
            OutputLog("[距離表登録]", url, httpResponse, response);
            return (0 == response.ErrorCode);
        }

        // プロファイルをサーバーに登録
        private async Task<Boolean> AddProfile(string filePath)
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "profile";
            // Same upload pattern as AddTariff, posted to the profile endpoint.
            var content = new ByteArrayContent(File.ReadAllBytes(filePath));
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            var httpResponse = await client.PostAsync(url, content);
            var response = JsonSerializer.Deserialize<BaseResponse>(await httpResponse.Content.ReadAsStringAsync());
            OutputLog("[プロファイル登録]", url, httpResponse, response);
            return (0 == response.ErrorCode);
        }

        // 積合せ運賃計算
        private async Task<Boolean> CalcTsumiawase(int maxCalcRecord)
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "profile/calc";
            // Setting OutputDistances asks for distances in the reply, which is why CalcResponse
            // is used for this kind.
            var request = new CalcRequest
            {
                Id = "profile110",
                Date = "20211025",
                OutputDistances = true,
                Records = new List<object[]>()
            };
            // Each record here has five elements, with nulls in some positions; the element layout
            // differs for each calculation kind.
            request.Records.AddRange(new object[][] {
                new object[] { "", 10, 100, null, null },
                new object[] { "", 100, -1, "13103", "13102" },
                new object[] { "A", 10, 100, null, null },
                new object[] { "A", 100, -1, "13103", "13102" },
            });
            return await CalcFare<CalcResponse>(url, request, maxCalcRecord);
        }

        /// <summary>
        /// Sends the records in consecutive batches no larger than maxCalcRecord and stops at the
        /// first reply with a nonzero error code. With 6 records and a limit of 4, the first POST
        /// carries records 0 to 3 and the second records 4 and 5. T only picks the reply shape for
        /// parsing and logging; ErrorCode comes from the BaseResponse constraint.
        /// </summary>
        private async Task<Boolean> CalcFare<T>(string url, CalcRequest request, int maxCalcRecord) where T : BaseResponse
        {
            // A limit of zero or less would never shrink the list, so the method refuses before
            // sending anything.
            if (maxCalcRecord <= 0) return false;

            // The caller's list is drained as batches are taken, while the same request object is
            // reused with a fresh list for each batch.
            var restRecords = request.Records;
            request.Records = new List<object[]>();
            while (restRecords.Count > 0)
            {
                request.Records.Clear();
                var count = Math.Min(restRecords.Count, maxCalcRecord);
                request.Records.AddRange(restRecords.GetRange(0, count));
                restRecords.RemoveRange(0, count);
                // Id, Date and OutputDistances are sent unchanged with every batch; only Records
                // differs.
                var content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
                var httpResponse = await client.PostAsync(url, content);
                var response = JsonSerializer.Deserialize<T>(await httpResponse.Content.ReadAsStringAsync());
                // The request is logged after the call, so the log shows each batch next to its
                // reply.
                OutputLog("[運賃計算]", url, httpResponse, request, response);

                if (0 != response.ErrorCode) return false;
            }
            // An empty record list sends nothing and counts as success.
            return true;
        }

        // トークン削除(戻り値はNULLにならない)
        private async Task<BaseResponse> DeleteToken()
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "token";
            // The token to delete is identified only by the token header still set on the shared
            // client.
            var httpResponse = await client.DeleteAsync(url);
            var responseJsonObj = JsonSerializer.Deserialize<BaseResponse>(await httpResponse.Content.ReadAsStringAsync());
            OutputLog("[トークン削除]", url, httpResponse, responseJsonObj);
            return responseJsonObj;
        }

        // 宅配運賃計算
        private async Task<Boolean> CalcParcel(int maxCalcRecord)
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "profile/calc";
            // OutputDistances is left at false here, so the reply is read as fares only.
            var request = new CalcRequest()
            {
                Id = "profile140",
                Date = "20211025",
                Records = new List<object[]>(),
            };
            // Four-element records; the element meanings are set by the registered profile and
            // tariff.
            request.Records.AddRange(new object[][] {
                new object[] { 2, 60, "13103", "01000" },
                new object[] { 5, 60, "13104", "07000" },
                new object[] { 10, 60, "13201", "13000" },
                new object[] { 10, 140, "13202", "23000" },
                new object[] { 10, 160, "13103", "27000" },
                new object[] { 50, 170, "13103", "47000" },
            });
            return await CalcFare<SimpleCalcResponse>(url, request, maxCalcRecord);
        }
        // 地域別運賃計算
        private async Task<Boolean> CalcArea(int maxCalcRecord)
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "profile/calc";
            var request = new CalcRequest()
            {
                Id = "profile170",
                Date = "20211025",
                Records = new List<object[]>()
            };
            // Three-element records for this calculation kind.
            request.Records.AddRange(new object[][] {
                new object[] { "", 1000, "13103" },
                new object[] { "", 2000, "13104" },
                new object[] { "", 3000, "13201" },
                new object[] { "", 4000, "13202" },
                new object[] { "A", 1000, "13103" },
                new object[] { "A", 9000, "13103" },
            });
            return await CalcFare<SimpleCalcResponse>(url, request, maxCalcRecord);
        }

        // 特殊コード運賃計算
        private async Task<Boolean> CalcCode(int maxCalcRecord)
        {
            var url = VirtualPathUtility.AppendTrailingSlash(textBoxUrl.Text) + "profile/calc";
            var request = new CalcRequest()
            {
                Id = "profile180",
                Date = "20211025",
                Records = new List<object[]>()
            };
            // Three-element records, again for a different profile.
            request.Records.AddRange(new object[][] {
                new object[] { "", 5, "A" },
                new object[] { "", 6, "B" },
                new object[] { "", 4, "C" },
                new object[] { "", 2, "D" },
                new object[] { "A", 1, "A" },
                new object[] { "A", 9, "A" },
            });
            return await CalcFare<SimpleCalcResponse>(url, request, maxCalcRecord);
        }

        // ログ出力
        private void OutputLog<T>(string title, string url, HttpResponseMessage httpResponse, T responseJsonObj)
        {
            var sb = new StringBuilder();
            sb.AppendLine(title);
            sb.AppendLine("URL = " + url);
            sb.AppendLine($"Status Code = {(int)httpResponse.StatusCode}");
            // Encoding all Unicode ranges keeps Japanese text readable in the log instead of
            // escaping it, and indentation puts one field per line.
            var options = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
                WriteIndented = true
            };
            sb.AppendLine("Response Body = ");
            sb.AppendLine(JsonSerializer.Serialize(responseJsonObj, options));
            sb.AppendLine();
            // Appending to Text re-sets the whole box each time, so the log keeps every call of
            // the current run.
            textBoxLog.Text += sb.ToString();
        }

        // ログ出力
        private void OutputLog<T, U>(string title, string url, HttpResponseMessage httpResponse, T requestJsonObj, U responseJsonObj)
        {
            var sb = new StringBuilder();
            sb.AppendLine(title);
            sb.AppendLine("URL = " + url);
            sb.AppendLine($"Status Code = {(int)httpResponse.StatusCode}");
            var options = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
                WriteIndented = true
            };
            if (null != requestJsonObj)
            {
                sb.AppendLine("Request Body = ");
                sb.AppendLine(JsonSerializer.Serialize(requestJsonObj, options));
            }
            if (null != responseJsonObj)
            {
                sb.AppendLine("Response Body = ");
                sb.AppendLine(JsonSerializer.Serialize(responseJsonObj, options));
            }
            sb.AppendLine();
            textBoxLog.Text += sb.ToString();
        }
    }
}
