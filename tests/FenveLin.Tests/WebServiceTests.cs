/*
 * Runs the market and information SOAP clients against stub services served from the repository,
 * and checks that an unreachable endpoint surfaces as EndpointNotFoundException. AspNetSite
 * launches tools/serve-aspnet.sh through SqlServerStub.StartListening and kills it on Dispose.
 * WebServiceStubs serves stubs/WebServices on the port of the first configured client endpoint,
 * and xUnit shares one instance across all WebServiceTests.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using FenveLin.QuestionLibrary.Market;
using FenveLin.QuestionLibrary.Mobile;
using Xunit;

namespace FenveLin.Tests
{
    /// <summary>
    /// Serves an ASP.NET site folder of the repository with tools/serve-aspnet.sh on a port, and
    /// stops it on Dispose.
    /// </summary>
    public class AspNetSite : IDisposable
    {
        readonly Process process;

        public AspNetSite(string folder, int port)
        {
            string root = SqlServerStub.RepositoryRoot();
            // The script path and the site folder are quoted, so spaces in the repository path
            // survive the bash command line.
            process = SqlServerStub.StartListening("bash", "\"" + Path.Combine(root, "tools", "serve-aspnet.sh") + "\" \""
                + Path.Combine(root, folder) + "\" " + port, folder);
        }

        public void Dispose()
        {
            // The external kill command sends the process a termination signal. Waiting for kill
            // and then for the server means the server has exited before Dispose returns.
            Process.Start("kill", process.Id.ToString()).WaitForExit();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// The web-service stand-ins (stubs/WebServices), served on the port of the configured client
    /// endpoints for the tests.
    /// </summary>
    public class WebServiceStubs : AspNetSite
    {
        public WebServiceStubs()
            : base(Path.Combine("stubs", "WebServices"), ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints[0].Address.Port)
        {
        }
    }

    public class WebServiceTests : IClassFixture<WebServiceStubs>
    {
        /// <summary>
        /// Builds a DataSet with one Result table holding count Answer rows, so sets of 2 and 3
        /// rows add up to the 5 that MarketResultInquirySave is expected to return.
        /// </summary>
        static DataSet Rows(int count)
        {
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("Result");
            dt.Columns.Add("Answer");
            for (int i = 0; i < count; i++)
            {
                dt.Rows.Add("选项" + i);
            }
            return ds;
        }

        [Fact]
        public void MarketAndInformationOperations()
        {
            WS_MarketSoapClient market = new WS_MarketSoapClient();
            Assert.Equal("Hello World", market.HelloWorld());
            // The expected values rise with each call of the same operation (1, then 2).
            Assert.Equal(1, market.MarketCollectTel("13800000000", "张三", "web"));
            Assert.Equal(2, market.MarketCollectTel("13900000000", "李四", "app"));
            Assert.Equal(1, market.MarketCollectTelUp("13800000000", "张三", "web", "数学"));
            Assert.Equal(1, market.SetEvaluatingSave("c1", "q1", "1", "A", "30", "微信号", "p1", 1));
            Assert.Equal(2, market.SetEvaluatingSave("c1", "q2", "0", "B", "45", "wx2", "p1", 0));
            // Each saved record's fields are joined by | and the records by a newline, in the
            // order they were saved.
            Assert.Equal("c1|q1|1|A|30|微信号|p1|1\nc1|q2|0|B|45|wx2|p1|0", market.GetEvaluatingList("c1"));
            Assert.Equal(5, market.MarketResultInquirySave(new[] { Rows(2), Rows(3) }));
            Assert.Equal(1, market.ClickPage("index", "session", "view"));

            WS_InformationSoapClient information = new WS_InformationSoapClient();
            Assert.Equal("Hello World", information.HelloWorld());
            Assert.Equal(1, information.SendMessage("13800000000", "您的验证码是 1234，请勿告诉他人。"));
            Assert.Equal(2, information.SendMessage("13900000000", "明天考试"));
        }

        [Fact]
        public void ServiceDownIsAnEndpointNotFound()
        {
            WS_InformationSoapClient information = new WS_InformationSoapClient("WS_InformationSoap", "http://127.0.0.1:9/WS_Information.asmx");
            Assert.Throws<EndpointNotFoundException>(() => information.HelloWorld());
        }
    }
}
