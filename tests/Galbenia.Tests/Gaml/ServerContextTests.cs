/*
 * Runs a form's context load against a local SiteServer. Each test points GALBENIA_SITE_URL at its
 * own server, which answers the date group service's GetContextData with a JSON object. The names
 * to fetch come from a view's ${...} expressions: SetPageParams drops those the page params
 * already give, and Load sends the rest together with the page params, then calls back with the
 * result or an error. The Site collection keeps these tests from running in parallel with the
 * other classes of that collection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galbenia.Collections;
using Galbenia.Stubs.SiteServices;
using Galbenia.Web.UI.Proxy;
using Galbenia.Windows;
using Galbenia.Windows.Data;
using Galbenia.Windows.Gaml;
using Xunit;

namespace Galbenia.Tests.Gaml
{
    // A form opening asks its page service for the context its view's ${...} expressions need, as
    // Form.CheckGetContextDataFromServer does (Form itself is a WPF type and does not load here).
    [Collection("Site")]
    public class ServerContextTests : IDisposable
    {
        private const string DateGroupService = "Galbenia.XiWa/Galbenia.Web.UI.DateGroupService.ajax/";
        /// <summary>
        /// A new server for each test instance, disposed by Dispose after each test.
        /// </summary>
        private readonly SiteServer site = new SiteServer();

        public ServerContextTests()
        {
            // The environment variable belongs to the whole process, so each test sets it to its
            // own server's URL.
            Environment.SetEnvironmentVariable("GALBENIA_SITE_URL", site.Url);
        }

        public void Dispose()
        {
            site.Dispose();
        }

        [Fact]
        public async Task FormAsksForTheNamesItsViewNeedsWithItsPageParamsAndReadsTheAnswer()
        {
            // The canned answer gives mindate and maxdate. MaxLayer is not in it, so its value has
            // to come from the page params.
            site.Answer(DateGroupService + "GetContextData", "{\"mindate\":\"2026-01-05\",\"maxdate\":\"2026-03-31\"}");
            ExpressionList view = new ExpressionList();
            foreach (string value in new[] { "${mindate}", "${maxdate}", "第${MaxLayer}层" })
            {
                view.Add(new ExpressionInfo("field", "Value", CompositeExpression.Parse(value, new GalbeniaExpressionFactory())));
            }
            List<_RequiredServerContextInfo> infos = new List<_RequiredServerContextInfo>();
            // The three expressions give three names, mindate, maxdate and MaxLayer, and each gets
            // one info with Param left null.
            foreach (string name in view.GetVariableNames())
            {
                infos.Add(new _RequiredServerContextInfo { Name = name });
            }
            IHashObject pageParams = new HashObject("pagerID", "p1");
            pageParams["MaxLayer"] = 3;
            ServerContext context = new ServerContext();
            var done = new TaskCompletionSource<IHashObject>();

            // A name the page params give is not asked for.
            IList<_RequiredServerContextInfo> required = context.SetPageParams(pageParams, infos);
            context.Load(new DateGroupServiceProxy(), required, pageParams, result => done.SetResult(result), ex => done.SetException(ex));
            // Load answers through callbacks, and the TaskCompletionSource turns them into a task.
            // Racing it against a 10 second delay makes a hung load fail this assertion instead of
            // stalling the test.
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(10000)));

            SiteRequest request = Assert.Single(site.Requests);
            Assert.Equal(DateGroupService + "GetContextData", request.Path);
            // Only mindate and maxdate are asked for, because the page params already give
            // MaxLayer. The page params go along unchanged, with MaxLayer as the number 3.
            Assert.Equal("{\"requiredInfos\":[{\"Name\":\"mindate\",\"Param\":null},{\"Name\":\"maxdate\",\"Param\":null}],\"pageParams\":{\"pagerID\":\"p1\",\"MaxLayer\":3}}", request.Body);
            Assert.Equal("2026-01-05", context["mindate"]);
            // The third expression reads MaxLayer from the context, which SetPageParams filled
            // from the page params, so it gives 第3层.
            Assert.Equal("第3层", view[2].Expression.EvaluateAsString(context));
        }
    }
}
