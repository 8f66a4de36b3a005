/*
 * Extension helpers that parse request strings into numbers, booleans and dates, returning a
 * default instead of throwing on bad input. They also unescape URL text and read a request value
 * from the query string or the form.
 */
using System;
using System.Web;

namespace FenveLin.Business.Method
{
    public static class Function
    {
        public static int StringToInt(this string s, int defaultValue)
        {
            int i;
            return int.TryParse(s, out i) ? i : defaultValue;
        }

        public static decimal StringToDecimal(this string s, decimal defaultValue)
        {
            decimal d;
            return decimal.TryParse(s, out d) ? d : defaultValue;
        }

        public static bool StringToBoolean(this string s)
        {
            bool b;
            // Only text that bool.TryParse reads as true, in any letter case, gives true; "1",
            // null and bad text give false.
            return bool.TryParse(s, out b) && b;
        }

        public static DateTime StringToDatetime(this string s)
        {
            DateTime dt;
            // Parsing uses the current culture, and failure gives DateTime.MinValue, so callers
            // must test for it.
            return DateTime.TryParse(s, out dt) ? dt : DateTime.MinValue;
        }

        //"True" 转为 1, 其它为 0
        public static int StringBoolToInt(this string s)
        {
            // Unlike StringToBoolean, the comparison is exact, so "true" or "TRUE" give 0.
            return s == "True" ? 1 : 0;
        }

        public static string UnEscapeDataString(this string s)
        {
            // A null string throws ArgumentNullException, and plus signs are not turned into
            // spaces.
            return Uri.UnescapeDataString(s);
        }

        public static string GetRequestOrFormValue(HttpContext context, string name)
        {
            // The query string wins when a name appears in both; a name in neither gives null.
            return context.Request.QueryString[name] ?? context.Request.Form[name];
        }
    }
}
