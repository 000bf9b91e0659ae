/*
 * Runs the host program as a child process in a new temporary folder against a copy of the
 * subassembly library, then checks its exit code, its output and the proxy library it leaves next
 * to the library. The constructor sets up the folder, and each test writes, changes or deletes the
 * template before calling Start. The tests cover building the proxy, rebuilding it based on the
 * template's write time compared with the proxy's, and failing when the template is missing or
 * does not compile.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;
// Each test starts the host stand-in in a fresh folder, with the subassembly library in a folder of its own.
public class SubassemblyTests
{
   /// <summary>
   /// Text expected after each method name on its output line; in one test the line also ends with
   /// " rebuilt", because the template adds that word after %Version_Proxy%.
   /// </summary>
   const string Filled = " 4d907a807fd8433980a39ad5cedd4f00 13.5.131.0";
   static readonly string built = AppDomain.CurrentDomain.BaseDirectory;
   readonly string template = File.ReadAllText(Path.Combine(built, "ProxyDllTemplate.tpl"));
   /// <summary>
   /// Format "N" gives 32 hex digits without hyphens, so each test instance gets a folder of its
   /// own.
   /// </summary>
   readonly string hostFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
   readonly string templatePath, proxyPath;
   public SubassemblyTests()
   {
       Directory.CreateDirectory(Path.Combine(hostFolder, "sub"));
       File.Copy(Path.Combine(built, "Host.exe"), Path.Combine(hostFolder, "Host.exe"));
       File.Copy(Path.Combine(built, "SUPERFICIE_CATEGORIAS_SONDAGENS_2018.dll"), Path.Combine(hostFolder, "sub", "SUPERFICIE_CATEGORIAS_SONDAGENS_2018.dll"));
       templatePath = Path.Combine(hostFolder, "ProxyDllTemplate.tpl");
       proxyPath = Path.Combine(hostFolder, "sub", "4d907a807fd8433980a39ad5cedd4f00_Proxy.dll");
   }
   (int exitCode, string output, string errors) Start(string methodNames)
   {
       // The library path is relative, so it resolves against WorkingDirectory.
       var startInfo = new ProcessStartInfo(Path.Combine(hostFolder, "Host.exe"), "sub/SUPERFICIE_CATEGORIAS_SONDAGENS_2018.dll " + methodNames)
       {
           WorkingDirectory = hostFolder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
       };
       using (Process host = Process.Start(startInfo))
       {
           // Reading stderr asynchronously while stdout is read keeps a full pipe from blocking
           // the child.
           var errors = host.StandardError.ReadToEndAsync();
           string output = host.StandardOutput.ReadToEnd();
           host.WaitForExit();
           return (host.ExitCode, output, errors.Result);
       }
   }
   [Fact]
   public void BuildsTheProxyAndEachCallReachesIt()
   {
       File.WriteAllText(templatePath, template);
       var run = Start("Draw GetLogicalNames GetInputParameters GetOutputParameters");
       Assert.Equal(0, run.exitCode);
       Assert.Equal("Draw" + Filled + "\nGetLogicalNames" + Filled + "\nGetInputParameters" + Filled + "\nGetOutputParameters" + Filled + "\n", run.output);
       Assert.True(File.Exists(proxyPath));
   }
   [Fact]
   public void RebuildsOnlyForATemplateWrittenAfterTheProxyAndKeepsItWithoutTemplate()
   {
       File.WriteAllText(templatePath, template);
       // With no method names, the host only creates the instance, which is enough to build the
       // proxy.
       Start("");
       File.WriteAllText(templatePath, template.Replace("%Version_Proxy%", "%Version_Proxy% rebuilt"));
       // Setting the time explicitly keeps the comparison from depending on timestamp resolution.
       File.SetLastWriteTime(templatePath, File.GetLastWriteTime(proxyPath).AddMinutes(1));
       Assert.Equal("Draw" + Filled + " rebuilt\n", Start("Draw").output);
       File.WriteAllText(templatePath, template);
       File.SetLastWriteTime(templatePath, File.GetLastWriteTime(proxyPath).AddMinutes(-1));
       Assert.Equal("Draw" + Filled + " rebuilt\n", Start("Draw").output);
       File.Delete(templatePath);
       Assert.Equal("Draw" + Filled + " rebuilt\n", Start("Draw").output);
   }
   [Fact]
   public void FailsWithoutTemplateOrWithOneThatDoesNotCompile()
   {
       var noTemplate = Start("Draw");
       Assert.NotEqual(0, noTemplate.exitCode);
       // The runtime throws this exception when a static initializer fails.
       Assert.Contains("TypeInitializationException", noTemplate.errors);
       // Removing the closing parenthesis makes the template invalid C#.
       File.WriteAllText(templatePath, template.Replace("Draw()", "Draw("));
       var brokenTemplate = Start("Draw");
       Assert.NotEqual(0, brokenTemplate.exitCode);
       Assert.Matches(@"Failed to compile assembly from source!.*error CS\d{4}", brokenTemplate.errors);
       Assert.False(File.Exists(proxyPath));
   }
}
