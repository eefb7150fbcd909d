#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, which can't be had here: a small TDS server that serves
the one stored procedure MelreVo calls, SP_COUNT of POP_DB, and keeps its rows in SQLite.
Usage: python3 stubs/mssql.py [port=1433] [database file=POP_DB.sqlite3]"""
import socketserver, sqlite3, struct, sys, datetime

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 1433
DB = sys.argv[2] if len(sys.argv) > 2 else 'POP_DB.sqlite3'
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
# SP_COUNT's parameters in declared order; REC_DATE alone has a default (NULL: the current time)
SP_COUNT = ['REC_NO', 'Q78IP', 'REC_DATE', 'MAC_CODE', 'LAMP_G', 'LAMP_Y', 'LAMP_R',
            'CYCLE_TIME', 'ITEM_COUNT', 'TOTAL_COUNT', 'CONFIRM_NO', 'TotalQuery', 'sVal']


def b_varchar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')


def us_varchar(s):
    return struct.pack('<H', len(s)) + s.encode('utf-16-le')


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def done(kind=0xFD, status=0):
    return bytes([kind]) + struct.pack('<HHQ', status, 0, 0)


def error(number, message, proc=''):
    body = struct.pack('<iBB', number, 1, 16) + us_varchar(message) + b_varchar('MelreVo') + b_varchar(proc)
    return token(0xAA, body + struct.pack('<i', 1)) + done(0xFE, 0x0002)


def read_value(data, i):
    """Reads one RPC parameter's TYPE_INFO and value at i; returns (value, next index)."""
    kind = data[i]
    if kind == 0x26:                                   # INTN
        n = data[i + 2]
        return (int.from_bytes(data[i + 3:i + 3 + n], 'little', signed=True) if n else None), i + 3 + n
    if kind == 0x29:                                   # TIMEN: count of 10^-scale seconds
        scale, n = data[i + 1], data[i + 2]
        ticks = int.from_bytes(data[i + 3:i + 3 + n], 'little')
        return (str(datetime.timedelta(seconds=ticks / 10 ** scale)) if n else None), i + 3 + n
    if kind in (0xE7, 0xA7):                           # NVARCHAR, BIGVARCHAR
        n, = struct.unpack_from('<H', data, i + 8)
        if n == 0xFFFF:
            return None, i + 10
        raw = data[i + 10:i + 10 + n]
        return raw.decode('utf-16-le' if kind == 0xE7 else 'cp1252'), i + 10 + n
    raise ValueError('type 0x%02X not served' % kind)


def rpc(data):
    i, = struct.unpack_from('<I', data)                # skip ALL_HEADERS
    n, = struct.unpack_from('<H', data, i)
    name = data[i + 2:i + 2 + 2 * n].decode('utf-16-le')
    i += 2 + 2 * n + 2
    params, outputs = {}, []
    while i < len(data):
        n = data[i]
        pname = data[i + 1:i + 1 + 2 * n].decode('utf-16-le').lstrip('@')
        status = data[i + 1 + 2 * n]
        params[pname], i = read_value(data, i + 2 + 2 * n)
        if status & 1:
            outputs.append((len(params) - 1, pname))
    if name.upper() != 'SP_COUNT':
        return error(2812, "Could not find stored procedure '%s'." % name)
    for p in SP_COUNT:
        if p not in params and p != 'REC_DATE':
            return error(201, "Procedure or function 'SP_COUNT' expects parameter '@%s', which was not supplied." % p, name)
    row = {p: params.get(p) for p in SP_COUNT[:-2]}
    row['REC_DATE'] = row['REC_DATE'] or datetime.datetime.now().strftime('%Y-%m-%d %H:%M:%S')
    with sqlite3.connect(DB) as db:
        db.execute('CREATE TABLE IF NOT EXISTS PCOUNT (%s)' % ', '.join(SP_COUNT[:-2]))
        db.execute('INSERT INTO PCOUNT VALUES (%s)' % ', '.join('?' * len(row)), list(row.values()))
        total, = db.execute('SELECT COUNT(*) FROM PCOUNT').fetchone()
    print('SP_COUNT', row, flush=True)
    reply = b'\x79' + struct.pack('<i', 0)             # RETURNSTATUS
    for ordinal, pname in outputs:
        head = b'\xAC' + struct.pack('<H', ordinal) + b_varchar('@' + pname) + b'\x01' + struct.pack('<IH', 0, 0)
        if pname == 'TotalQuery':
            reply += head + b'\x26\x04\x04' + struct.pack('<i', total)
        else:
            reply += head + b'\xA7' + struct.pack('<H', 200) + COLLATION + struct.pack('<H', 0)
    return reply + done(0xFE)


class Tds(socketserver.BaseRequestHandler):
    def read(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def handle(self):
        try:
            while True:
                kind, data, status = None, b'', 0
                while not status & 1:                  # a message ends with the EOM status bit
                    kind, status, length = struct.unpack('>BBH', self.read(8)[:4])
                    data += self.read(length - 8)
                if kind == 0x12:                       # PRELOGIN: VERSION, ENCRYPTION not supported, INSTOPT, MARS
                    reply = bytes([0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                                   15, 0, 0, 0, 0, 0, 2, 0, 0])
                elif kind == 0x10:                     # LOGIN7
                    reply = (token(0xE3, b'\x01' + b_varchar('POP_DB') + b_varchar('master'))
                             + token(0xE3, b'\x07\x05' + COLLATION + b'\x00')
                             + token(0xAD, b'\x01' + struct.pack('>I', 0x74000004) + b_varchar('MelreVo')
                                     + bytes([15, 0, 0, 0]))
                             + done())
                elif kind == 0x03:
                    reply = rpc(data)
                else:
                    reply = done()
                self.request.sendall(struct.pack('>BBHHBB', 4, 1, len(reply) + 8, 0, 1, 0) + reply)
        except EOFError:
            pass


if __name__ == '__main__':
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    with socketserver.ThreadingTCPServer(('127.0.0.1', PORT), Tds) as server:
        print('SQL Server stand-in on 127.0.0.1:%d, data in %s' % (PORT, DB), flush=True)
        server.serve_forever()
