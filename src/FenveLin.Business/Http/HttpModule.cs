/*
 * An ASP.NET handler factory answers each request with a freshly compiled page instance. Alongside
 * it, an HTTP module hooks the BeginRequest and PreSendRequestContent events of each application
 * instance it is initialised with.
 */
using System;
using System.Web;
using System.Web.UI;

namespace FenveLin.Business.Http
{
    /// <summary>
    /// Compiles the requested page and hands back its instance; ReleaseHandler has nothing to
    /// release.
    /// </summary>
    public class IListenRequestHandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context,
            string requestType, string url, string pathTranslated)
        {
            // The physical path is taken from the current request, not from the pathTranslated
            // argument, and it is passed to the compiler together with the virtual url.
            string sPage = context.Request.PhysicalPath;
            return PageParser.GetCompiledPageInstance(url, sPage, context);
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }
    }

    class IListenRequestModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            // Both handlers are attached once per HttpApplication that calls Init, and Dispose
            // detaches neither of them.
            context.BeginRequest += new EventHandler(context_BeginRequest);
            context.PreSendRequestContent += new EventHandler(context_PreSendRequestContent);
        }

        void context_PreSendRequestContent(object sender, EventArgs e)
        {
        }

        void context_BeginRequest(object sender, EventArgs e)
        {
            string s = System.Web.HttpContext.Current.Request.Url.ToString();
        }

        public void Dispose()
        {
        }
    }
}
