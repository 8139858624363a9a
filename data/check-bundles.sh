#!/usr/bin/env bash
# Lists the asset bundles that the code's literals (src/**/*.cs) and the table rows (data/tdb) name and that the
# manifest (data/AssetBundle/Android.abd/AssetBundleManifest.txt) lacks: the game logs the user out on such a
# bundle. A name that the code builds at run time (a prefix and an id) is not seen here: its table rows are.
# Exits 1 when one is missing. Run from the project's root.
set -euo pipefail
manifest=data/AssetBundle/Android.abd/AssetBundleManifest.txt
named=$( (grep -rhoE '"[a-z0-9_/]+\.abd"' src --include=*.cs | tr -d '"'; grep -rhoE '[A-Za-z0-9_/]+\.abd' data/tdb) | tr 'A-Z' 'a-z' | sort -u)
missing=$(comm -23 <(echo "$named") <(grep -v '^#' "$manifest" | tr 'A-Z' 'a-z' | sed 's/[[:space:]]*$//' | sort -u))
[ -z "$missing" ] && { echo "every named bundle is in the manifest"; exit 0; }
echo "$missing"
exit 1
