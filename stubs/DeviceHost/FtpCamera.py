# Stand-in for a camera's FTP server (its SD card): Debian's pyftpdlib serving one folder on 127.0.0.1 with one account.
# Usage: FtpCamera.py FOLDER PORT USER PASSWORD   (prints "ready" when listening; read-only; active and passive mode)
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

folder, port, user, password = sys.argv[1], int(sys.argv[2]), sys.argv[3], sys.argv[4]
authorizer = DummyAuthorizer()
authorizer.add_user(user, password, folder, perm="elr")
FTPHandler.authorizer = authorizer
FTPHandler.auth_failed_timeout = 0
server = FTPServer(("127.0.0.1", port), FTPHandler)
print("ready", flush=True)
server.serve_forever()
