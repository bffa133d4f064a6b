#!/usr/bin/env python3
# Stand-in for a Mantis bug tracker's web pages, for running EWatch's "mantis" action here.
# It serves only the pages that ActionMantis posts to, on 127.0.0.1: it checks the user and
# password it was started with, keeps a session cookie, lists the given projects, hands out a
# fresh token for each report page and checks it, and prints each report filed as one JSON line.
#
#   python3 stubs/mantis.py --port 8989 --user USER --password PASS --project 1=Alpha --project 2=Beta
#
# BaseUrl in the action is then http://localhost:8989/
import argparse, html, json, secrets
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

args = None
sessions = {}  # cookie value -> {"project": id, "token": str}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode("utf-8")).items()}
        page = self.path.split("?")[0].rsplit("/", 1)[-1]
        if page == "login.php":
            return self.login(form)
        session = sessions.get(self.cookie())
        if session is None:
            return self.reply(403, "not logged in")
        if page == "my_view_page.php":
            options = "".join('<option value="%s">%s</option>' % (pid, html.escape(name)) for pid, name in args.project)
            return self.reply(200, '<form><select name="project_id" class="small">%s</select></form>' % options)
        if page == "set_project.php":
            session["project"] = form.get("project_id")
            return self.reply(200, "project set")
        if page == "bug_report_page.php":
            session["token"] = secrets.token_hex(8)
            return self.reply(200, '<input type="hidden" name="bug_report_token" value="%s"/>' % session["token"])
        if page == "bug_report.php":
            token, session["token"] = session.get("token"), None
            names = dict(args.project)
            if token is None or form.get("bug_report_token") != token:
                return self.reply(400, "invalid token")
            if form.get("project_id") not in names:
                return self.reply(400, "invalid project")
            report = {"project": names[form["project_id"]], "summary": form.get("summary", ""),
                      "description": form.get("description", "")}
            print(json.dumps(report), flush=True)
            return self.reply(200, "reported")
        self.reply(404, "not found")

    def login(self, form):
        if "username" not in form:
            return self.reply(200, '<form action="login.php"><input name="username"/></form>')
        if form.get("username") != args.user or form.get("password") != args.password:
            return self.reply(200, "login failed")
        cookie = secrets.token_hex(16)
        sessions[cookie] = {}
        self.reply(200, "logged in", cookie)

    def cookie(self):
        for part in (self.headers.get("Cookie") or "").split(";"):
            name, _, value = part.strip().partition("=")
            if name == "MANTIS_STRING_COOKIE":
                return value
        return None

    def reply(self, status, body, cookie=None):
        data = ("<html><body>%s</body></html>" % body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        if cookie:
            self.send_header("Set-Cookie", "MANTIS_STRING_COOKIE=%s; path=/" % cookie)
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8989)
    parser.add_argument("--user", required=True)
    parser.add_argument("--password", required=True)
    parser.add_argument("--project", action="append", default=[], type=lambda s: tuple(s.split("=", 1)))
    args = parser.parse_args()
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
