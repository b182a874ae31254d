#!/usr/bin/env python3
"""Replacement for the speech service (Google's speech API v2) that the app posts its spoken
questions to. It listens on 127.0.0.1 at the port it is given, decodes the posted FLAC with
Debian's flac and recognises it with Debian's pocketsphinx, and answers as the service does: one
JSON object a line, {"result":[]} first, then the transcript where something was recognised.

    python3 stubs/speech_server.py PORT
"""
import http.server
import json
import os
import re
import subprocess
import sys
import tempfile


def recognise(flac):
    """Returns (transcript, confidence) of the FLAC bytes, or None where nothing was heard."""
    with tempfile.TemporaryDirectory() as folder:
        flac_file = os.path.join(folder, 'question.flac')
        wav_file = os.path.join(folder, 'question.wav')
        with open(flac_file, 'wb') as f:
            f.write(flac)
        if subprocess.run(['flac', '--silent', '--decode', '-o', wav_file, flac_file]).returncode != 0:
            return None
        heard = subprocess.run(['pocketsphinx_continuous', '-infile', wav_file, '-time', 'yes', '-logfn', os.devnull],
                               capture_output=True, text=True).stdout
    # With -time, each recognised word has a line: word start end posterior.
    words = re.findall(r'^(\S+?)(?:\(\d+\))? [\d.]+ [\d.]+ ([\d.]+)$', heard, re.MULTILINE)
    words = [(w, float(p)) for w, p in words if not w.startswith(('<', '['))]
    if not words:
        return None
    return ' '.join(w for w, _ in words), round(sum(p for _, p in words) / len(words), 6)


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        if not self.path.startswith('/speech-api/v2/recognize'):
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        lines = [{'result': []}]
        result = recognise(body)
        if result:
            lines.append({'result': [{'alternative': [{'transcript': result[0], 'confidence': result[1]}], 'final': True}],
                          'result_index': 0})
        reply = ''.join(json.dumps(line) + '\n' for line in lines).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


if __name__ == '__main__':
    http.server.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
