/*
 * These tests run service proxies against a local SiteServer and check both the HTTP requests they
 * send and how they handle the replies. Each test stores replies with site.Answer or
 * site.SetClientCache, makes a proxy call, then reads site.Requests for the method, path, query,
 * body and headers. The constructor points GALBENIA_SITE_URL at the server before any proxy
 * exists, and Dispose stops the server. Callback tests finish a TaskCompletionSource from the
 * callback and wait on it with a time limit.
 */
using System;
using System.Collections;
using System.Net;
using System.Threading.Tasks;
using Galbenia.Collections;
using Galbenia.IxveRix.UI.Proxy;
using Galbenia.Stubs.SiteServices;
using Galbenia.Web.Script.Proxy;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.IxveRix.Common;
using Xunit;

namespace Galbenia.Tests.Net
{
    // The site's address is a process-wide setting: the classes that start a site stand-in run in turn.
    [Collection("Site")]
    public class WebServiceProxyTests : IDisposable
    {
        /// <summary>
        /// Each service path joined with a method name is both the key site.Answer matches and the
        /// Path the request reports.
        /// </summary>
        private const string SkinService = "Galbenia.XiWa/Galbenia.XiWa.UI.SkinConfigService.ajax/";
        private const string DataService = "Galbenia.Web/Galbenia.Web.Script.DataService.ajax/";
        private readonly SiteServer site = new SiteServer();

        public WebServiceProxyTests()
        {
            Environment.SetEnvironmentVariable("GALBENIA_SITE_URL", site.Url + "Default.aspx?page=1");
        }

        public void Dispose()
        {
            site.Dispose();
        }

        /// <summary>
        /// WhenAny returns whichever task ends first. If the 10 second delay wins, Assert.Same
        /// fails, so a callback that never runs fails the test instead of hanging it. Result then
        /// returns without blocking, but it throws if the source was given an exception.
        /// </summary>
        private static async Task<T> Within<T>(TaskCompletionSource<T> done)
        {
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(10000)));
            return done.Task.Result;
        }

        [Fact]
        public async Task AsyncCallPostsArgumentsAndHandsTheTypedResultToTheCallback()
        {
            // The date travels in the escaped \/Date(milliseconds)\/ form, which the final
            // assertion reads back as a UTC instant.
            site.Answer(SkinService + "GetCurrentSkin", "{\"name\":\"DeepBlue\",\"colors\":[[\"Back\",255]],\"saved\":\"\\/Date(1709231400000)\\/\"}");
            var done = new TaskCompletionSource<IHashObject>();

            // The single argument is posted as a JSON object keyed by the parameter name skinFlag,
            // as the body assertion shows.
            new SkinConfigServiceProxy().GetCurrentSkin("DeepBlue", result => done.SetResult(result));
            IHashObject skin = await Within(done);

            SiteRequest request = Assert.Single(site.Requests);
            Assert.Equal("POST", request.HttpMethod);
            Assert.Equal(SkinService + "GetCurrentSkin", request.Path);
            Assert.Equal("{\"skinFlag\":\"DeepBlue\"}", request.Body);
            Assert.Equal("DeepBlue", skin["name"]);
            // Nested JSON arrays come back as object[] inside an IList, and whole numbers come
            // back as int.
            Assert.Equal(255, ((object[])((IList)skin["colors"])[0])[1]);
            Assert.Equal(new DateTime(2024, 2, 29, 18, 30, 0, DateTimeKind.Utc), skin.GetValue<DateTime>("saved").ToUniversalTime());
        }

        [Fact]
        public void SyncCallReturnsTheResultAndCarriesTheFormsRequestId()
        {
            site.Answer(DataService + "GetReportInitData", "{\"cookie\":\"r-7\",\"fields\":[\"Id\",\"Name\"],\"pageSize\":20}");

            // RequestId is sent as the __RequestId query parameter, URL-encoded, so the space
            // becomes %20. A call without arguments still posts "{}".
            IHashObject data = new DataServiceProxy { RequestId = "form 1" }.GetReportInitData();

            Assert.Equal(20, data["pageSize"]);
            Assert.Equal(new object[] { "Id", "Name" }, data["fields"]);
            Assert.Equal("?__RequestId=form%201", site.Requests[0].Query);
            Assert.Equal("{}", site.Requests[0].Body);
        }

        [Fact]
        public async Task ErrorStatusReachesTheFailureHandlerWithTheSitesMessage()
        {
            var failed = new TaskCompletionSource<Exception>();

            // The success handler fails the wait by setting an exception. With no stored answer
            // the site returns an error status, and its message reaches the failure handler as a
            // WebException.
            new DataServiceProxy().GetPagerSummary("grid1", result => failed.SetException(new Exception("succeeded")), ex => failed.SetResult(ex));
            Exception error = await Within(failed);

            Assert.IsType<WebException>(error);
            Assert.Equal("No answer stored for " + DataService + "GetPagerSummary", error.Message);
            Assert.Equal("{\"pagerId\":\"grid1\"}", site.Requests[0].Body);
        }

        [Fact]
        public void CallsSendTheClientCacheVersionsAndTheSitesNewerCachesReachTheirConsumers()
        {
            XWClientSettings.Init();
            site.SetClientCache("__ReportLimitData", 3, "{\"printCount\":true,\"allCount\":2,\"password\":\"口令\"}");
            site.Answer(DataService + "GetReportInitData", "{}");

            // Two calls on separate proxy instances: the first sends version 0 and receives
            // version 3 with its data, and the second reports 3. The cache versions therefore
            // outlive a single proxy.
            new DataServiceProxy().GetReportInitData();
            new DataServiceProxy().GetReportInitData();

            Assert.Equal("口令", ReportLimitDataCustomer.ReportLimitData["password"]);
            Assert.Equal(2, ReportLimitDataCustomer.ReportLimitData["allCount"]);
            Assert.Contains("\"__ReportLimitData\":0", site.Requests[0].Headers["X-Client-Cache-Versions"]);
            Assert.Contains("\"__ReportLimitData\":3", site.Requests[1].Headers["X-Client-Cache-Versions"]);
        }

        [Fact]
        public void ACacheItsConsumerRefusesIsAskedForAgain()
        {
            XWClientSettings.Init();
            site.SetClientCache("__CustomReportConfig", 1, "{\"not\":\"a list\"}");
            site.Answer(DataService + "GetReportInitData", "{}");

            // The consumer cannot use an object where it expects a list. The InvalidCastException
            // escapes the synchronous call and the version stays 0, so the next request asks for
            // the cache again. Once the site offers "[]" at version 2, it is accepted and reported
            // by the third request.
            Assert.Throws<InvalidCastException>(() => new DataServiceProxy().GetReportInitData());
            site.SetClientCache("__CustomReportConfig", 2, "[]");
            new DataServiceProxy().GetReportInitData();
            new DataServiceProxy().GetReportInitData();

            Assert.Contains("\"__CustomReportConfig\":0", site.Requests[1].Headers["X-Client-Cache-Versions"]);
            Assert.Contains("\"__CustomReportConfig\":2", site.Requests[2].Headers["X-Client-Cache-Versions"]);
        }
    }
}
