using System;
using System.Diagnostics;
using System.IO;
using Xunit;
public class SubassemblyTests
{
   static readonly string built = AppDomain.CurrentDomain.BaseDirectory;
   readonly string hostFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
   readonly string subassemblyFolder;
   readonly string templatePath;
   readonly string proxyPath;
   readonly string template = File.ReadAllText(Path.Combine(built, "ProxyDllTemplate.tpl"));
   public SubassemblyTests()
   {
       subassemblyFolder = Path.Combine(hostFolder, "subassembly");
       Directory.CreateDirectory(subassemblyFolder);
       File.Copy(Path.Combine(built, "Host.exe"), Path.Combine(hostFolder, "Host.exe"));
       File.Copy(Path.Combine(built, "SUPERFICIE_CATEGORIAS_SONDAGENS_2018.dll"), Path.Combine(subassemblyFolder, "SUPERFICIE_CATEGORIAS_SONDAGENS_2018.dll"));
       templatePath = Path.Combine(hostFolder, "ProxyDllTemplate.tpl");
       proxyPath = Path.Combine(subassemblyFolder, "4d907a807fd8433980a39ad5cedd4f00_Proxy.dll");
   }
   // Starts the host stand-in on the subassembly library; returns its exit code and output.
   (int exitCode, string output, string errors) Start(params string[] methodNames)
   {
       var startInfo = new ProcessStartInfo(Path.Combine(hostFolder, "Host.exe"), "subassembly/SUPERFICIE_CATEGORIAS_SONDAGENS_2018.dll " + string.Join(" ", methodNames))
       {
           WorkingDirectory = hostFolder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
       };
       using (Process host = Process.Start(startInfo))
       {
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
       var run = Start("Draw", "GetLogicalNames", "GetInputParameters", "GetOutputParameters");
       Assert.Equal(0, run.exitCode);
       Assert.True(File.Exists(proxyPath));
       Assert.Equal(new[] { "Draw", "GetLogicalNames", "GetInputParameters", "GetOutputParameters" },
           Array.ConvertAll(run.output.Trim().Split('\n'), line => line.Replace(" 4d907a807fd8433980a39ad5cedd4f00 13.5.131.0", "")));
   }
   [Fact]
   public void RebuildsOnlyForATemplateWrittenAfterTheProxy()
   {
       File.WriteAllText(templatePath, template);
       Start();
       File.WriteAllText(templatePath, template.Replace("%Version_Proxy%", "%Version_Proxy% rebuilt"));
       File.SetLastWriteTime(templatePath, File.GetLastWriteTime(proxyPath).AddMinutes(1));
       Assert.Contains("Draw 4d907a807fd8433980a39ad5cedd4f00 13.5.131.0 rebuilt", Start("Draw").output);
       File.WriteAllText(templatePath, template);
       File.SetLastWriteTime(templatePath, File.GetLastWriteTime(proxyPath).AddMinutes(-1));
       Assert.Contains("rebuilt", Start("Draw").output);
   }
   [Fact]
   public void FailsWithoutTemplateOrWithOneThatDoesNotCompile()
   {
       var noTemplate = Start("Draw");
       Assert.NotEqual(0, noTemplate.exitCode);
       Assert.Contains("TypeInitializationException", noTemplate.errors);
       File.WriteAllText(templatePath, template);
       Start();
       File.Delete(templatePath);
       var proxyWithoutTemplate = Start("Draw");
       Assert.NotEqual(0, proxyWithoutTemplate.exitCode);
       Assert.Contains("NullReferenceException", proxyWithoutTemplate.errors);
       File.WriteAllText(templatePath, template.Replace("public void Draw()", "public void Draw("));
       var brokenTemplate = Start("Draw");
       Assert.NotEqual(0, brokenTemplate.exitCode);
       Assert.Contains("Failed to compile assembly from source!", brokenTemplate.errors);
       Assert.Matches(@"error CS\d{4}", brokenTemplate.errors);
       Assert.False(File.Exists(proxyPath));
   }
}
