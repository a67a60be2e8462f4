// Finds the game files that compile: compiles every file of src/ against the stubs, drops the files with errors (declaration
// and method-body errors alike) and repeats until the rest is clean; then writes OutOfBuild.props and
// tools/out-of-build.txt. Repeats of a class that is built once are listed in tools/repeats.txt ("path  reason").
// Usage (from the repository's root): dotnet run --project tools/Select [-- --errors]   (--errors: print every error of a full compile and stop)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

var root = Directory.GetCurrentDirectory();
var repeatsPath = Path.Combine(root, "tools", "repeats.txt");
var reasons = File.Exists(repeatsPath)
    ? File.ReadAllLines(repeatsPath).Where(l => l.Trim().Length > 0).Select(l => l.Split("  ", 2)).ToDictionary(p => p[0].Trim(), p => p[1].Trim())
    : new Dictionary<string, string>();
var errorsOnly = args.Contains("--errors");
var files = Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories)
    .Select(f => Path.GetRelativePath(root, f).Replace('\\', '/')).Where(f => errorsOnly || !reasons.ContainsKey(f)).OrderBy(f => f, StringComparer.Ordinal).ToList();
var parse = new CSharpParseOptions(LanguageVersion.CSharp9);
var trees = files.AsParallel().Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(Path.Combine(root, f)), parse, f)).ToList();
var refs = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
    .Where(p => !Path.GetFileName(p).StartsWith("Microsoft.CodeAnalysis")).Select(p => MetadataReference.CreateFromFile(p)).ToList();
var compilation = CSharpCompilation.Create("TalviNex", trees, refs,
    new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, nullableContextOptions: NullableContextOptions.Disable));
for (var round = 1; ; round++)
{
    var errors = compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error && d.Location.IsInSource).ToList();
    if (errorsOnly)
    {
        foreach (var d in errors) Console.WriteLine($"{d.Location.SourceTree.FilePath}({d.Location.GetLineSpan().StartLinePosition.Line + 1}): {d.Id} {d.GetMessage()}");
        return;
    }
    if (errors.Count == 0) break;
    var bad = errors.GroupBy(d => d.Location.SourceTree).ToList();
    foreach (var g in bad) reasons[g.Key.FilePath] = "does not compile yet: " + g.First().Id + " " + g.First().GetMessage();
    compilation = compilation.RemoveSyntaxTrees(bad.Select(g => g.Key));
    Console.WriteLine($"round {round}: {bad.Count} files dropped, {reasons.Count} out");
}
var props = new List<string> { "<Project>", "  <!-- Files of the first commit that stay out of the build; the README says why. -->", "  <ItemGroup>" };
props.AddRange(reasons.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k => $"    <Compile Remove=\"{k}\" />"));
props.AddRange(new[] { "  </ItemGroup>", "</Project>", "" });
File.WriteAllText(Path.Combine(root, "OutOfBuild.props"), string.Join("\n", props));
File.WriteAllLines(Path.Combine(root, "tools", "out-of-build.txt"), reasons.OrderBy(k => k.Key, StringComparer.Ordinal).Select(k => $"{k.Key}  {k.Value}"));
Console.WriteLine($"done: {reasons.Count} files out of the build, {compilation.SyntaxTrees.Count()} in");
