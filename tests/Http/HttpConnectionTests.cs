using System.Threading;
using Model;
using Scheduling;
using Throughput;
using Transfer;
using Urls;
using Xunit;

namespace Tests.Http
{
    public class HttpConnectionTests
    {
        class Result
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public byte[] Data;
            public bool Error;
            public HttpConnection Connection;
        }

        static Result Fetch(string url, NodeSettings settings = null)
        {
            var result = new Result();
            var info = new UrlInfo(url);
            var connection = new HttpConnection(info, null, 0, new NoProxy().Resolve(info)) { Settings = settings };
            connection.DataReceived += (s, e) => { result.Data = e.Data.ToArray(); result.Done.Set(); };
            connection.ErrorOccurred += (s, e) => { result.Error = true; result.Done.Set(); };
            connection.Finished += (s, e) => result.Done.Set();
            result.Connection = connection;
            connection.Start();
            Assert.True(result.Done.WaitOne(10000));
            return result;
        }

        [Fact]
        public void RedirectIsFollowedOnTheKeptAliveConnectionAndNotFoundIsAnError()
        {
            using (var server = new TestServer(HttpTransferTests.Respond))
            {
                Result result = Fetch(server.Url("/moved"));
                Assert.Equal(HttpTransferTests.Page, result.Data);
                Assert.Equal(2, server.Requests.Count);
                Assert.Equal(1, server.Connections);
                Assert.Contains("Connection: keep-alive", server.Requests[1]);

                result = Fetch(server.Url("/missing"));
                Assert.True(result.Error);
                Assert.Null(result.Data);
                Assert.Equal(404, result.Connection.Headers.StatusCode);
            }
        }

        [Fact]
        public void UnauthorizedIsAnsweredWithTheSiteAuthorization()
        {
            using (var server = new TestServer(HttpTransferTests.Respond))
            {
                var settings = new NodeSettings();
                settings.Data.UsesPranetSetting_Authorizations = false;
                settings.Data.Authorizations.Add(new AuthorizationEntry { Site = server.Url("/"), UserName = "user", Password = "pass" });
                Result result = Fetch(server.Url("/secret"), settings);
                Assert.False(result.Error);
                Assert.Equal(HttpTransferTests.Page, result.Data);
                Assert.Equal(2, server.Requests.Count);

                Assert.True(Fetch(server.Url("/secret")).Error);
            }
        }
    }
}
