#!/usr/bin/env python3
"""Builds StringTable.bin (the table StringDecoder reads) from StringTable.txt (id TAB text, backslash escapes).
An id is the offset of its entry counted downward from the largest id; an entry is 3 header bytes, 1 length byte
and the UTF-8 text enciphered so that LcgXorCipher.XorDecode (src/LcgXorCipher.cs) restores it.
Run from this folder: python3 StringTable.py"""
import codecs, random

entries = []
for line in open("StringTable.txt", encoding="utf-8"):
    ident, text = line.rstrip("\n").split("\t", 1)
    entries.append((int(ident), codecs.decode(text, "unicode_escape").encode("utf-8")))
entries.sort(reverse=True)
first = entries[0][0]
table = bytearray(first - entries[-1][0] + 4 + len(entries[-1][1]))
for n, (ident, plain) in enumerate(entries):
    offset = first - ident
    if n + 1 < len(entries) and 4 + len(plain) > ident - entries[n + 1][0] or len(plain) > 255:
        raise SystemExit("entry %d does not fit its slot" % ident)
    h = bytes(random.Random(ident).randrange(256) for _ in range(3))
    prev = ((len(plain) + 11) ^ (h[1] + 7)) & 0xFF
    seed = ((h[0] | h[2] << 8) + (prev << 3)) & 0xFFFFFFFF
    cipher = bytearray()
    for i, p in enumerate(plain):
        if i % 2 == 0:
            seed = (seed * 214013 + 2531011) & 0xFFFFFFFF
            k = seed >> 16
        c = p ^ h[1] ^ ((prev + 3) & 0xFF) ^ (k & 0xFF)
        k >>= 8
        cipher.append(c)
        prev = c
    table[offset:offset + 4 + len(plain)] = h + bytes([len(plain)]) + cipher
open("StringTable.bin", "wb").write(table)
