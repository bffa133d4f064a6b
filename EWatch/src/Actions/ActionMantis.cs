/*
 * Files a log entry as an issue in a web bug tracker by requesting its pages over HTTP with one
 * cookie container. Execute creates a fresh container, logs in, and reads the project list on the
 * main view page to find the ID of the configured project. It then selects that project, loads the
 * report page for its form token and posts the report with the message as the summary. Each
 * request relies on the session cookies set by the ones before it, so the steps must stay in this
 * order. Any HTTP failure or missing page element ends the run with an exception.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using EWatch.Models;
using EWatch.Utils;
using System.Net;
using System.IO;
using System.Web;

namespace EWatch.Actions
{
    public class ActionMantis : BaseAction
    {
        public const string Name = "mantis";

        /// <summary>
        /// Page names such as login.php are appended to this directly, so it must end with a slash
        /// for the URLs to be correct.
        /// </summary>
        public string BaseUrl { get; set; }

        public string UserID { get; set; }

        public string Password { get; set; }

        public string Project { get; set; }

        /// <summary>
        /// Holds the session for one Execute call. Execute replaces it at the start, so no login
        /// carries over between entries.
        /// </summary>
        private CookieContainer _cookie;

        public ActionMantis() { }

        public override void Execute(LogData param)
        {
            _cookie = new CookieContainer();

            DoLogin();

            string projectId = GetProjectID();

            SetProjectID(projectId);

            Report(projectId, param.Message, GetDescription(param));
        }

        public override bool Validate()
        {
            if (Util.IsNullOrEmpty(this.BaseUrl))
            {
                log.Error("BaseUrl is not specified.");
                return false;
            }

            if (Util.IsNullOrEmpty(this.Project))
            {
                log.Error("Project is not specified.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The first request has no body, so any cookies login.php sets are already in the
        /// container when the credentials are posted.
        /// </summary>
        private void DoLogin()
        {
            // top page
            Request("login.php", null);

            // do login
            Request("login.php", string.Format("username={0}&password={1}&secure_session=on", HttpUtility.UrlEncode(UserID), HttpUtility.UrlEncode(Password)));
        }

        private string GetProjectID()
        {
            log.DebugFormat("GetProjectID {0}", Project);

            // top page
            string buf = Request("my_view_page.php", null);
            // Line breaks are removed so the single-line select pattern below can match HTML
            // spread over several lines.
            buf = Regex.Replace(buf, "[\r\n]", "");

            // Captures the project_id select tag together with 1 to 100 option elements that
            // follow it directly.
            Match match = Regex.Match(buf, "<select name=\"project_id\"[^>]+>(<option[^>]+>[^<]+</option>){1,100}");

            if (match != null)
            {
                MatchCollection mc = Regex.Matches(match.Groups[0].Value, "<option value=\"([^\"]+)\"[^>]*>([^<]+)</option>");
                foreach (Match m in mc)
                {
                    log.DebugFormat("project name={0} id={1}", m.Groups[2].Value, m.Groups[1].Value);
                    string projectName = m.Groups[2].Value;
                    // A project matches by exact name, or when Project, read as a regular
                    // expression, matches anywhere in the name. The first option in page order
                    // wins, so Project "App" also matches "MyApp".
                    if (projectName.Equals(Project) || Regex.IsMatch(projectName, Project))
                    {
                        return m.Groups[1].Value;
                    }
                }
            }

            log.Debug("Cannot get project ID");
            throw new Exception(string.Format("Cannot get project ID of {0}.", Project));
        }

        private void SetProjectID(string projectId)
        {
            log.DebugFormat("SetProjectID {0}", projectId);

            // Makes the found project current in the session before the report page is loaded.
            Request("set_project.php", string.Format("project_id={0}", projectId));
        }

        private void Report(string projectId, string summary, string description)
        {
            // report page
            string buf = Request("bug_report_page.php", null);
            // The report form carries a token that has to be posted back with the report.
            Match match = Regex.Match(buf, "name=\"bug_report_token\" value=\"([^\"]*)\"");

            if (match.Success)
            {
                string token = match.Groups[1].Value;

                // report
                Request("bug_report.php", 
                        string.Format("bug_report_token={0}&project_id={1}&category_id={2}&summary={3}&description={4}",
                                        token, projectId, 1, HttpUtility.UrlEncode(summary), HttpUtility.UrlEncode(description)));
            }
            else
            {
                throw new Exception(string.Format("Cannot report. projectID={0}.", projectId));
            }
        }

        private string Request(string path, string postData)
        {
            byte[] byts = null;
            if (!Util.IsNullOrEmpty(postData))
            {
                // The body is sent as ASCII. Login values, summary and description are URL-encoded.
                byts = Encoding.ASCII.GetBytes(postData);
            }

            HttpWebRequest http = (HttpWebRequest) WebRequest.Create(BaseUrl + path);
            // Every request is a POST, including the ones that send no body.
            http.Method = "POST";
            http.CookieContainer = _cookie;

            if (byts != null)
            {
                http.ContentType = "application/x-www-form-urlencoded";
                http.ContentLength = byts.Length;

                using(Stream os = http.GetRequestStream())
                {
                    os.Write(byts, 0, byts.Length);
                }
            }

            string content = null;

            using(WebResponse res = http.GetResponse())
            using(StreamReader sr = new StreamReader(res.GetResponseStream()))
            {
                content = sr.ReadToEnd();
            }

            return content;
        }

        private string GetDescription(LogData data)
        {
            // Builds CRLF-terminated "name:<tab>value" lines followed by the message line. The
            // code line is written only when a level is present.
            StringBuilder buf = new StringBuilder();
            // An entry without a timestamp gets the current time, as in ActionExecute.
            buf.AppendFormat("Time:\t{0}\r\n", (data.TimeStamp ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss.fff"));

            if (!Util.IsNullOrEmpty(data.Level))
            {
                buf.AppendFormat("level:\t{0}\r\n", data.Level);
                buf.AppendFormat("code:\t{0}\r\n", data.Code);
            }

            if (!Util.IsNullOrEmpty(data.HostName))
            {
                buf.AppendFormat("host:\t{0}\r\n", data.HostName);
            }

            if (!Util.IsNullOrEmpty(data.Source))
            {
                buf.AppendFormat("source:\t{0}\r\n", data.Source);
            }

            buf.AppendFormat("{0}\r\n", data.Message);

            return buf.ToString();
        }
    }
}
