#!/usr/bin/python3
"""Stand-in for the transcoding service's own server (sign-in and the transcoding platform),
which can't be had here. It answers the client's REST calls from the users, FTP account and
quota in platform_server.json beside it, looks at the FTP server's folder on this machine for
space and uploads, and serves its own folder's files (the update check's
TranscodingAutoUpdater.xml). Transcoding itself is not done: result zips are whatever someone puts
in a user's transcoding/{account}/download/{account}/ folder. Standard library only.

    /usr/bin/python3 stubs/platform_server.py [settings.json]
"""
import hashlib
import json
import os
import secrets
import sys
from http.server import HTTPServer, SimpleHTTPRequestHandler

HERE = os.path.dirname(os.path.abspath(__file__))
SALT = "jalsalio"  # the client sends MD5(SALT + password)


def load_settings(path):
    with open(path, encoding="utf-8") as f:
        settings = json.load(f)
    settings["ftp_folder"] = os.path.join(os.path.dirname(os.path.abspath(path)), settings["ftp_folder"])
    return settings


def prepare_ftp_folder(settings):
    root = settings["ftp_folder"]
    os.makedirs(os.path.join(root, "uploaded"), exist_ok=True)
    for user in settings["users"]:
        account = user["account"]
        os.makedirs(os.path.join(root, "transcoding", account, "download", account), exist_ok=True)


def folder_bytes(folder):
    return sum(os.path.getsize(os.path.join(dirpath, name))
               for dirpath, _, names in os.walk(folder) for name in names)


def verify(settings, body):
    for user in settings["users"]:
        expected = hashlib.md5((SALT + user["password"]).encode("utf-8")).hexdigest()
        if body.get("loginName") == user["loginName"] and body.get("password") == expected:
            return {
                "id": user["userSid"],
                "ftpInternetUrl": "%s:%d" % (settings["ftp_address"], settings["ftp_port"]),
                "clientFtpUsername": settings["ftp_user"],
                "clientFtpPassword": settings["ftp_password"],
                "user": {
                    "userSid": user["userSid"],
                    "account": user["account"],
                    "email": user["email"],
                    "token": secrets.token_hex(16),
                    "nickName": user["nickName"],
                },
            }
    return {"status": "failure", "msg": "wrong user name or password"}


def make_handler(settings):
    uploaded = os.path.join(settings["ftp_folder"], "uploaded")

    class Handler(SimpleHTTPRequestHandler):
        def __init__(self, *args, **kwargs):
            super().__init__(*args, directory=HERE, **kwargs)

        def do_POST(self):
            length = int(self.headers.get("Content-Length") or 0)
            try:
                body = json.loads(self.rfile.read(length).decode("utf-8") or "null")
            except ValueError:
                self.send_error(400, "body is not JSON")
                return
            if self.path == "/user/verify":
                answer = json.dumps(verify(settings, body or {}))
            elif self.path == "/TranscodingTask/checkSpace":
                answer = str(folder_bytes(uploaded) < settings["quota_bytes"])
            elif self.path == "/TranscodingTask/upload":
                task_id = os.path.basename(str((body or {}).get("ID") or ""))
                answer = str(bool(task_id) and os.path.isfile(os.path.join(uploaded, task_id + ".zip")))
            else:
                self.send_error(404)
                return
            data = answer.encode("utf-8")
            self.send_response(200)
            self.send_header("Content-Type", "application/json; charset=utf-8")
            self.send_header("Content-Length", str(len(data)))
            self.end_headers()
            self.wfile.write(data)

    return Handler


def main():
    settings = load_settings(sys.argv[1] if len(sys.argv) > 1 else os.path.join(HERE, "platform_server.json"))
    prepare_ftp_folder(settings)
    server = HTTPServer((settings["address"], settings["port"]), make_handler(settings))
    print("platform stand-in on http://%s:%d/, FTP folder %s" % (settings["address"], settings["port"], settings["ftp_folder"]))
    server.serve_forever()


if __name__ == "__main__":
    main()
