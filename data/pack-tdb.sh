#!/usr/bin/env bash
# Packs the design tables for the game: data/tdb/<Path>/<Table>.txt (UTF-8, tab-separated, one file per
# DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG) and data/tdb/version.xml (UTF-16LE) become the zip that
# TDB.DownloadCompleted reads (entries <Path>/<Table>.bytes and version.xml), stored as the asset "tdb"
# of the bundle tdb/tdb.abd (a folder bundle: data/AssetBundle/tdb/tdb.abd/tdb.bytes).
# The zip is byte-for-byte the same for the same sources. Usage: data/pack-tdb.sh
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p AssetBundle/tdb/tdb.abd
python3 - <<'PY'
import os, zipfile
src, out = 'tdb', 'AssetBundle/tdb/tdb.abd/tdb.bytes'
entries = []
for d, _, files in os.walk(src):
    for f in files:
        p = os.path.join(d, f)
        rel = os.path.relpath(p, src).replace(os.sep, '/')
        if rel.endswith('.txt'):
            entries.append((rel[:-4] + '.bytes', p))
        elif rel == 'version.xml':
            entries.append((rel, p))
tmp = out + '.tmp'
with zipfile.ZipFile(tmp, 'w') as z:
    for name, p in sorted(entries):
        info = zipfile.ZipInfo(name, date_time=(1980, 1, 1, 0, 0, 0))
        info.compress_type = zipfile.ZIP_DEFLATED
        info.create_system = 0
        info.external_attr = 0
        with open(p, 'rb') as fh:
            z.writestr(info, fh.read())
os.replace(tmp, out)
print('%s: %d entries' % (out, len(entries)))
PY
