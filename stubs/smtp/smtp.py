#!/usr/bin/env python3
"""Stand-in for the mail server the client sends through: a small SMTP server on
127.0.0.1:2525 that keeps each message it receives as a file a tester can read,
stubs/run/mail/<n>.eml (sender and recipients in X-Envelope-From and X-Envelope-To, then the
message as sent: subject, body, attachments).
Usage: smtp.py <run folder>   (stubs/setup.sh starts it)"""
import os, socketserver, sys, threading

MAIL = os.path.join(os.path.abspath(sys.argv[1]), "mail")
lock = threading.Lock()


class Handler(socketserver.StreamRequestHandler):
    def reply(self, line):
        self.wfile.write((line + "\r\n").encode())

    def handle(self):
        sender, recipients = None, []
        self.reply("220 localhost stand-in SMTP")
        for raw in self.rfile:
            command = raw.decode("utf-8", "replace").rstrip("\r\n")
            verb = command.split(" ", 1)[0].upper()
            if verb in ("EHLO", "HELO"):
                self.reply("250 localhost")
            elif verb == "MAIL":
                sender, recipients = command.split(":", 1)[1].strip(), []
                self.reply("250 OK")
            elif verb == "RCPT":
                recipients.append(command.split(":", 1)[1].strip())
                self.reply("250 OK")
            elif verb == "DATA":
                self.reply("354 End data with <CR><LF>.<CR><LF>")
                lines = []
                for line in self.rfile:
                    if line in (b".\r\n", b".\n"):
                        break
                    lines.append(line[1:] if line.startswith(b"..") else line)
                self.save(sender, recipients, b"".join(lines))
                self.reply("250 OK: queued")
            elif verb == "RSET":
                sender, recipients = None, []
                self.reply("250 OK")
            elif verb == "NOOP":
                self.reply("250 OK")
            elif verb == "QUIT":
                self.reply("221 Bye")
                return
            else:
                self.reply("502 Command not implemented")

    def save(self, sender, recipients, message):
        with lock:
            os.makedirs(MAIL, exist_ok=True)
            path = os.path.join(MAIL, "%d.eml" % (len(os.listdir(MAIL)) + 1))
            with open(path, "wb") as f:
                f.write(("X-Envelope-From: %s\r\nX-Envelope-To: %s\r\n" % (sender, ", ".join(recipients))).encode())
                f.write(message)


if __name__ == "__main__":
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer(("127.0.0.1", 2525), Handler).serve_forever()
