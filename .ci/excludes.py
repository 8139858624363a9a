#!/usr/bin/env python3
"""Rewrites src/Game.csproj's list of files left out of the build: builds, leaves out each src file
that has an error, and repeats until the build passes. Run from the repo root."""
import re, subprocess, sys

PROJ = "src/Game.csproj"
root_commit = subprocess.run(["git", "rev-list", "--max-parents=0", "HEAD"], capture_output=True, text=True).stdout.split()[0]
first = set(subprocess.run(["git", "ls-tree", "-r", "--name-only", root_commit, "src"], capture_output=True,
                           text=True).stdout.split())

def write(old, new):
    text = open(PROJ).read()
    def group(label, files):
        items = "".join(f'    <Compile Remove="{f[4:] if f.startswith("src/") else "../" + f}" />\n' for f in sorted(files))
        return f'  <ItemGroup Label="{label}" Condition="\'$(AllSources)\' != \'true\'">\n{items}  </ItemGroup>\n'
    text = re.sub(r'  <ItemGroup Label="NotYetCompiling".*?</ItemGroup>\n', lambda m: group("NotYetCompiling", old), text, flags=re.S)
    text = re.sub(r'  <ItemGroup Label="NewNotYetCompiling".*?</ItemGroup>\n', "", text, flags=re.S)
    if new:
        text = text.replace("</Project>", group("NewNotYetCompiling", new) + "</Project>")
    open(PROJ, "w").write(text)

old, new = set(), set()
while True:
    write(old, new)
    out = subprocess.run(["dotnet", "build", PROJ, "-nologo", "-v:q"], capture_output=True, text=True).stdout
    errs = set()
    for line in out.splitlines():
        m = re.match(r"\s*(/\S+?\.cs)\(\d+,\d+\): error", line)
        if m:
            errs.add(m.group(1))
    if not errs and " error" not in out.lower().replace("0 error", ""):
        break
    if not errs:
        print(out[-3000:]); sys.exit(1)
    added = False
    for path in errs:
        rel = path.split("/work/main/")[-1] if "/work/main/" in path else path
        rel = re.sub(r"^.*?/((src|stubs)/)", r"\1", rel)
        if rel in first and rel not in old:
            old.add(rel); added = True
        elif rel.startswith("src/") and rel not in first and rel not in new:
            new.add(rel); added = True
        elif rel.startswith("stubs/Plugins/") and rel not in new:
            new.add(rel); added = True
    print(f"left out: {len(old)} first-commit, {len(new)} new", flush=True)
    if not added:
        print(out[-3000:]); sys.exit(1)
