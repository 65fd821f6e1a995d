# Stand-in for SQL Server: the part of TDS that SqlHelper's client speaks, each batch run on one SQLite database.
import socketserver, sqlite3, struct, threading

db = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None)
lock = threading.Lock()


def b_varchar(text):
    return bytes([len(text)]) + text.encode('utf-16-le')


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def done(status, count):
    return struct.pack('<BHHQ', 0xFD, status, 0, count)


def value(cell):
    data = str(cell).encode('utf-16-le')
    return b'\xff\xff' if cell is None else struct.pack('<H', len(data)) + data


def batch(sql):
    with lock:
        try:
            cursor = db.execute(sql)
            rows = cursor.fetchall()
        except sqlite3.Error as error:
            message = str(error)
            return token(0xAA, struct.pack('<iBBH', 50000, 1, 16, len(message)) + message.encode('utf-16-le')
                         + bytes(6)) + done(2, 0)
    if not cursor.description:
        return done(0x10, max(cursor.rowcount, 0))
    return (struct.pack('<BH', 0x81, len(cursor.description))
            + b''.join(struct.pack('<IHBH', 0, 1, 0xE7, 8000) + b'\t\4\xd0\0\x34' + b_varchar(column[0]) for column in cursor.description)
            + b''.join(b'\xd1' + b''.join(map(value, row)) for row in rows) + done(0x10, len(rows)))


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        data = b''
        while head := self.rfile.read(8):
            data += self.rfile.read(struct.unpack('>H', head[2:4])[0] - 8)
            if head[1] & 1:
                if head[0] == 0x12:
                    reply = struct.pack('>BHHBHHB6xB', 0, 11, 6, 1, 17, 1, 0xFF, 2)
                elif head[0] == 0x10:
                    reply = token(0xAD, b'\1\x74\0\0\4' + b_varchar('sqlite') + bytes(4)) + done(0, 0)
                else:
                    reply = batch(data[struct.unpack('<I', data[:4])[0]:].decode('utf-16-le'))
                data = b''
                for start in range(0, len(reply), 4088):
                    part = reply[start:start + 4088]
                    self.wfile.write(struct.pack('>BBHHBB', 4, start + 4088 >= len(reply), len(part) + 8, 0, 1, 0) + part)


socketserver.TCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Handler).serve_forever()
