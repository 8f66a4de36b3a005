<%@ WebService Language="C#" Class="WS_Information" %>
// Stand-in for the remote mobile message web service (namespace http://tempuri.org/) that
// FenveLin.QuestionLibrary.Mobile.WS_InformationSoapClient calls. It keeps the messages it is sent
// in memory: SendMessage answers how many are stored so far.
using System.Collections.Generic;
using System.Web.Services;

[WebService(Namespace = "http://tempuri.org/")]
public class WS_Information : WebService
{
    static readonly List<string> messages = new List<string>();

    [WebMethod]
    public string HelloWorld()
    {
        return "Hello World";
    }

    [WebMethod]
    public object SendMessage(string Mobile, string Message)
    {
        lock (messages)
        {
            messages.Add(Mobile + "|" + Message);
            return messages.Count;
        }
    }
}
