/*
 * Sets up file tracing once per AppDomain and logs unhandled exceptions. Changes failed .svc
 * responses so that browser clients can read the fault body.
 */
using System;
using System.Diagnostics;
using System.IO;
using QuasaVan.Properties;
using EllaVanLib;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Hosting;

namespace QuasaVan
{
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// Static, so HttpApplication instances created later skip InitTrace.
        /// </summary>
        static bool isInitTrace = false;
        public Global()
        {
            if (!isInitTrace)
            {
                InitTrace();
                isInitTrace = true;
            }
        }
        private void InitTrace()
        {
            using (HostingEnvironment.Impersonate())
            {
                // Logs go beside the site folder, not inside it: base C:\sites\app\ gives
                // C:\sites\BelveVexLogFiles.
                var ParentDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).
                                        Parent.FullName;
                string LogDir = Path.Combine(ParentDirectory, "BelveVexLogFiles");
                if (!Directory.Exists(LogDir))
                    Directory.CreateDirectory(LogDir);
                TraceHelper.InitTracing(LogDir);

                Trace.TraceInformation("AppDomain starting ");

                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(
                    delegate(object o, UnhandledExceptionEventArgs args)
                    {
                        using (HostingEnvironment.Impersonate())
                        {
                            // Impersonation is repeated because the handler runs later, outside
                            // the outer using block.
                            Trace.TraceInformation("UnhadledException " + args.ExceptionObject);
                        }
                    });
            }
        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
            // All four conditions must hold: an .svc path, status 500, a browser that is not a
            // crawler, and a nonzero ECMAScript version.
            if (HttpContext.Current.Request.PhysicalPath.EndsWith(".svc", StringComparison.OrdinalIgnoreCase) &&
                HttpContext.Current.Response.StatusCode == 500 &&
                !HttpContext.Current.Request.Browser.Crawler &&
                HttpContext.Current.Request.Browser.EcmaScriptVersion.Major > 0)
            {
                // Sending 200 keeps the fault message readable by the browser client.
                HttpContext.Current.Response.StatusCode = 200;
            }
        }
    }
}
