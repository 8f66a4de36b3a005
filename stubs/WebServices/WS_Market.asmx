<%@ WebService Language="C#" Class="WS_Market" %>
// Stand-in for the remote market web service (namespace http://tempuri.org/) that
// FenveLin.QuestionLibrary.Market.WS_MarketSoapClient calls. It keeps what it is sent in memory
// and answers from it: each save, collect and click call answers how many such records are stored.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Services;

[WebService(Namespace = "http://tempuri.org/")]
public class WS_Market : WebService
{
    static readonly List<string> evaluations = new List<string>();
    static readonly List<string> tels = new List<string>();
    static readonly List<string> telUps = new List<string>();
    static readonly List<string> clicks = new List<string>();
    static int inquiryRows = 0;

    static int Store(List<string> records, params object[] values)
    {
        lock (records)
        {
            records.Add(string.Join("|", values));
            return records.Count;
        }
    }

    [WebMethod]
    public string HelloWorld()
    {
        return "Hello World";
    }

    [WebMethod]
    public object GetEvaluatingList(string CourseID)
    {
        lock (evaluations)
        {
            return string.Join("\n", evaluations);
        }
    }

    [WebMethod]
    public object SetEvaluatingSave(string ChapterID, string QuestionID, string IsRight, string ChoiceID, string ActualTime, string WXID, string MyDoPaperId, int isHandle)
    {
        return Store(evaluations, ChapterID, QuestionID, IsRight, ChoiceID, ActualTime, WXID, MyDoPaperId, isHandle);
    }

    [WebMethod]
    public object MarketCollectTel(string Tel, string Name, string Source)
    {
        return Store(tels, Tel, Name, Source);
    }

    [WebMethod]
    public object MarketCollectTelUp(string Tel, string Name, string Source, string Subject)
    {
        return Store(telUps, Tel, Name, Source, Subject);
    }

    [WebMethod]
    public object MarketResultInquirySave(DataSet[] ParamsList)
    {
        lock (evaluations)
        {
            foreach (DataSet ds in ParamsList ?? new DataSet[0])
            {
                foreach (DataTable dt in ds.Tables)
                {
                    inquiryRows += dt.Rows.Count;
                }
            }
            return inquiryRows;
        }
    }

    [WebMethod]
    public object ClickPage(string page, string sessionID, string type)
    {
        return Store(clicks, page, sessionID, type);
    }
}
