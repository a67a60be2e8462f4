#!/usr/bin/env python3
"""Recomputes OutOfBuild.props: the game files that do not compile yet (and the files kept out as repeats).

Run from the repository's root: python3 tools/select_build.py
Builds every part, drops the files with errors, and repeats until the rest builds clean.
Repeats of a class that is built once are listed in tools/repeats.txt ("path  reason") and stay out.
"""
import os, re, subprocess, collections

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
ERR = re.compile(r"^(.*?\.cs)\(\d+,\d+\): error (CS\d+): (.*?) \[")


def repeats():
    path = os.path.join(ROOT, "tools", "repeats.txt")
    rows = [l.split("  ", 1) for l in open(path, encoding="utf-8").read().splitlines() if l.strip()] if os.path.exists(path) else []
    return {r[0].strip(): r[1].strip() for r in rows}


def write_props(out):
    lines = ['<Project>', '  <!-- Files of the first commit that stay out of the build; the README says why. -->', '  <ItemGroup>']
    lines += [f'    <Compile Remove="{p}" />' for p in sorted(out)]
    lines += ['  </ItemGroup>', '</Project>', '']
    open(os.path.join(ROOT, "OutOfBuild.props"), "w", encoding="utf-8").write("\n".join(lines))


def build():
    r = subprocess.run(["dotnet", "build", "TalviNex.csproj", "-v:q", "-nologo", "-clp:NoSummary"], cwd=ROOT,
                       capture_output=True, text=True)
    errs = collections.defaultdict(list)
    for line in r.stdout.splitlines():
        m = ERR.match(line.strip())
        if m:
            p = os.path.relpath(m.group(1), ROOT)
            errs[p].append(f"{m.group(2)} {m.group(3)}")
    return r.returncode, errs


def main():
    reasons = dict(repeats())
    write_props(reasons)
    while True:
        code, errs = build()
        game = {p: e for p, e in errs.items() if re.match(r"\d{3}_", p)}
        other = [p for p in errs if p not in game]
        if other:
            raise SystemExit("errors outside the game's files: " + ", ".join(other[:5]))
        if not game:
            if code != 0:
                raise SystemExit("build failed without file errors")
            break
        for p, e in game.items():
            reasons[p] = "does not compile yet: " + e[0]
        write_props(reasons)
        print(f"{len(game)} files dropped, {len(reasons)} out")
    with open(os.path.join(ROOT, "tools", "out-of-build.txt"), "w", encoding="utf-8") as f:
        for p in sorted(reasons):
            f.write(f"{p}  {reasons[p]}\n")
    print(f"done: {len(reasons)} files out of the build")


if __name__ == "__main__":
    main()
