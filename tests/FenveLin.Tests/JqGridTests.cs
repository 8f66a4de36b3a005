/*
 * Checks CView<Pet>'s jqGrid JSON paging, sorting, searching and filter handling against the Pet
 * rows owned by 'Grid', named G1 to G5, then checks that the example site is served through its
 * handler factory. Each test uses Request to build a fake HttpContext with a jqGrid query string,
 * calls one GetJsonDatas variant, deserializes the reply with Parse and reads one field of its
 * rows with Column. The static constructor runs before any test, so System.Web has started outside
 * a web host and ConfigurationManager still reads the test's App.config.
 */
using System.Collections;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using FenveLin.Business.Controls;
using FenveLin.Business.Frames;
using FenveLin.Business.Method;
using Xunit;

// JqGridTests' static constructor swaps ConfigurationManager's source for a moment: no test may read
// the configuration at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenveLin.Tests
{
    /// <summary>
    /// Belongs to the Database collection, and parallelization is off for the whole assembly, so no
    /// other test uses the shared Pet rows while these run.
    /// </summary>
    [Collection("Database")]
    public class JqGridTests
    {
        static JqGridTests()
        {
            // Outside a web host, Mono's System.Web needs the application's paths, and once started it
            // replaces ConfigurationManager's source (the test's App.config): put that back.
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            System.AppDomain.CurrentDomain.SetData(".appPath", System.AppDomain.CurrentDomain.BaseDirectory);
            // configSystem is ConfigurationManager's private static source. It is read before
            // Request("") starts System.Web and written back afterwards, so App.config settings
            // such as ExampleSitePort stay readable.
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object appConfig = configSystem.GetValue(null);
            // This request only forces System.Web to start, and the CView it returns is discarded.
            Request("");
            configSystem.SetValue(null, appConfig);
        }

        static CView<Pet> Request(string query)
        {
            // Every call replaces HttpContext.Current, so the query string of the current request
            // is the one given here when the returned CView<Pet> is used. The response writes to a
            // StringWriter that is never read.
            HttpContext.Current = new HttpContext(new HttpRequest("Grid.ashx", "http://127.0.0.1/Grid.ashx?" + query, query), new HttpResponse(new StringWriter()));
            return new CView<Pet>(new Pet());
        }

        static Dictionary<string, object> Parse(string json)
        {
            // Numbers such as page and records come back as int, which is why the tests compare
            // them with int literals.
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
        }

        static string Column(Dictionary<string, object> grid, string name)
        {
            // Joins one field of every row with commas, giving for example "G3,G2". The cast
            // requires rows to be an ArrayList of dictionaries.
            return string.Join(",", ((ArrayList)grid["rows"]).Cast<Dictionary<string, object>>().Select(r => r[name]));
        }

        [Fact]
        public void GetJsonDatasPagesAndSorts()
        {
            // Page 2 of size 2 over the 5 Grid pets sorted by PetName descending (G5,G4 | G3,G2 |
            // G1) gives G3,G2, and 5 records make 3 pages.
            Dictionary<string, object> grid = Parse(Request("page=2&rows=2&sidx=PetName&sord=desc&_search=false").GetJsonDatas("Owner='Grid'", "PetName, Legs"));
            Assert.Equal(2, grid["page"]);
            Assert.Equal(3, grid["total"]);
            Assert.Equal(5, grid["records"]);
            Assert.Equal("G3,G2", Column(grid, "PetName"));
            Assert.Equal("3,2", Column(grid, "Legs"));

            // With a null condition, the single-field search PetName=G4 narrows the result to
            // exactly one record.
            grid = Parse(Request("page=1&rows=10&sidx=PetName&sord=asc&_search=true&searchField=PetName&searchString=G4").GetJsonDatas(null, "PetName"));
            Assert.Equal("G4", Column(grid, "PetName"));
            Assert.Equal(1, grid["records"]);
        }

        [Fact]
        public void GetJsonDatasWithProcedureAppliesFilters()
        {
            // The AND group's bw G and ge 4 rules leave G4 and G5, sorted by Legs ascending. Both
            // fit on one page of 10, so total is 1. This request goes through
            // Util.SP_GetGridPages.
            string filters = HttpUtility.UrlEncode("{\"groupOp\":\"AND\",\"rules\":[{\"field\":\"PetName\",\"op\":\"bw\",\"data\":\"G\"},"
                + "{\"field\":\"Legs\",\"op\":\"ge\",\"data\":\"4\"},{\"field\":\"Owner\",\"op\":\"eq\",\"data\":\"nobody\"}]}");
            Dictionary<string, object> grid = Parse(Request("page=1&rows=10&sidx=Legs&sord=asc&_search=true&filters=" + filters).GetJsonDatas(null, "*", Util.SP_GetGridPages));
            Assert.Equal("G4,G5", Column(grid, "PetName"));
            Assert.Equal(1, grid["total"]);
        }

        [Fact]
        public void GetJsonDatasSpeclColumnsPassesTheExtraValue()
        {
            // Page 3 of size 2 by PetName ascending (G1,G2 | G3,G4 | G5) leaves only G5. The Extra
            // field carries the "special" argument, and records still counts all 5.
            Dictionary<string, object> grid = Parse(Request("page=3&rows=2&sidx=PetName&sord=asc").GetJsonDatasSpeclColumns("", "PetName", "Pet_Pages", "special"));
            Assert.Equal("G5", Column(grid, "PetName"));
            Assert.Equal("special", Column(grid, "Extra"));
            Assert.Equal(5, grid["records"]);
        }

        [Fact]
        public void RowNumbersRunAcrossPages()
        {
            // Row numbers continue across pages: page 2 of size 2 numbers its rows 3 and 4. G3,G2
            // shows that these rows come in Legs descending order.
            Dictionary<string, object> grid = Parse(Request("").GetJsonDatasgetGridDataRowNumber("Owner='Grid'", "PetName", 2, 2, "Legs"));
            Assert.Equal("3,4", Column(grid, "RowNumber"));
            Assert.Equal("G3,G2", Column(grid, "PetName"));

            // Page 2 of size 3 by PetName gives rows 4 and 5 (G4,G5), and 5 records divided by 3
            // round up to 2 pages.
            grid = Parse(Request("").GetJsonDatasgetGridDataRowNumberSpecial("", "PetName", 2, 3, "PetName", "Pet_Pages", "x"));
            Assert.Equal("4,5", Column(grid, "RowNumber"));
            Assert.Equal("G4,G5", Column(grid, "PetName"));
            Assert.Equal(2, grid["total"]);
        }

        [Fact]
        public void FilterOperators()
        {
            JqGridData model = new JqGridData();
            SQLDbHelper helper = new SQLDbHelper();
            // Each case is an operator, a value and the expected comma-joined names. PetName
            // comparisons are string comparisons, so lt G2 gives G1. The quoted G'1 must run as a
            // value and match nothing.
            string[][] cases =
            {
                new[] { "eq", "G2", "G2" }, new[] { "ne", "G2", "G1,G3,G4,G5" }, new[] { "lt", "G2", "G1" }, new[] { "le", "G2", "G1,G2" },
                new[] { "gt", "G4", "G5" }, new[] { "ge", "G4", "G4,G5" }, new[] { "bw", "G", "G1,G2,G3,G4,G5" }, new[] { "bn", "G", "" },
                new[] { "in", "G1,G5", "G1,G5" }, new[] { "ni", "G1,G5", "G2,G3,G4" }, new[] { "ew", "3", "G3" }, new[] { "en", "3", "G1,G2,G4,G5" },
                new[] { "cn", "4", "G4" }, new[] { "nc", "4", "G1,G2,G3,G5" }, new[] { "nu", "", "" }, new[] { "nn", "", "G1,G2,G3,G4,G5" },
                new[] { "eq", "G'1", "" }
            };
            // Every condition is executed as SQL against the Grid rows, so the test checks what
            // the generated SQL selects, not only its text.
            foreach (string[] c in cases)
            {
                string json = "{\"groupOp\":\"AND\",\"rules\":[{\"field\":\"PetName\",\"op\":\"" + c[0] + "\",\"data\":\"" + c[1] + "\"}]}";
                string cond = model.funString_FilterReturn(new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json), new Pet());
                var rows = helper.funDataset_SQLExecuteNonQuery("select PetName from Pet where Owner='Grid' and " + cond + " order by PetName").Tables[0].Rows;
                // The failure message shows the operator and the generated condition.
                Assert.True(c[2] == string.Join(",", rows.Cast<System.Data.DataRow>().Select(r => r[0])), c[0] + " " + cond);
            }
            // The third rule names the field Nope], and the expected condition leaves that rule
            // out. The other two rules are bracketed, quoted and joined with OR.
            string or = "{\"groupOp\":\"OR\",\"rules\":[{\"field\":\"PetName\",\"op\":\"eq\",\"data\":\"G1\"},{\"field\":\"Legs\",\"op\":\"eq\",\"data\":\"5\"},{\"field\":\"Nope]\",\"op\":\"eq\",\"data\":\"1\"}]}";
            Assert.Equal("([PetName]='G1' OR [Legs]='5')", model.funString_FilterReturn(new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(or), new Pet()));
        }

        [Fact]
        public void HandlerFactoryServesTheExamplePage()
        {
            // examples/Web maps *.aspx to IListenRequestHandlerFactory
            string port = ConfigurationManager.AppSettings["ExampleSitePort"];
            // Disposing the site kills its server process when the using block ends, even if the
            // download throws.
            using (new AspNetSite(Path.Combine("examples", "Web"), int.Parse(port)))
            {
                Assert.Contains("Page /Default.aspx", new WebClient().DownloadString("http://127.0.0.1:" + port + "/Default.aspx"));
            }
        }
    }
}
