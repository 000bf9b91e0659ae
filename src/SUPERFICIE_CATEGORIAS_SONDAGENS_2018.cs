/*
 * Builds a proxy DLL at runtime, loads it, and forwards calls to it. The static constructor
 * compiles the DLL from a template file in the host executable's folder when the DLL beside this
 * assembly is missing or older than the template. InitializeMethods then resolves the proxy type
 * by reflection, caches four method handles and creates one shared instance. Each public method
 * invokes its cached handle on that instance, so every wrapper object drives the same proxy. A
 * failure during setup makes the type unusable and surfaces as a TypeInitializationException.
 */
using System;
using System.Linq;
using System.Reflection;
namespace Subassembly
{
internal class SUPERFICIE_CATEGORIAS_SONDAGENS_2018
{
static SUPERFICIE_CATEGORIAS_SONDAGENS_2018()
{
   _subassemblyProxy = null;
   _DrawMethod = null;
   _GetLogicalNamesMethod = null;
   _GetInputParametersMethod = null;
   _GetOutputParametersMethod = null;
   //Create assembly proxy dll if needed
   string thisDllFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
   // The proxy DLL sits next to this assembly, while the template is looked up next to the running
   // executable.
   string proxyDllPath = System.IO.Path.Combine(thisDllFolder, "4d907a807fd8433980a39ad5cedd4f00_Proxy.dll");
   string proxyDllTemplateFolder = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
   string proxyDllTemplatePath = System.IO.Path.Combine(proxyDllTemplateFolder, "ProxyDllTemplate.tpl");
   bool createProxyDll = false;
   // Rebuild when the DLL is absent. When it exists, rebuild only if the template also exists and
   // was written later. With no template, the existing DLL is used as it is.
   if (!System.IO.File.Exists(proxyDllPath))
   {
       createProxyDll = true;
   }
   else
   {
       if (System.IO.File.Exists(proxyDllTemplatePath))
       {
           DateTime proxyDllWriteTime = System.IO.File.GetLastWriteTime(proxyDllPath);
           DateTime templateWriteTime = System.IO.File.GetLastWriteTime(proxyDllTemplatePath);
           if (proxyDllWriteTime < templateWriteTime)
           {
               createProxyDll = true;
           }
       }
       else
       {
           //Template file does not exist, do nothing
       }
   }
   if (createProxyDll)
   {
       string sourceCodes = System.IO.File.ReadAllText(proxyDllTemplatePath);
       // Each placeholder in the template is filled with a fixed value for this class before
       // compiling.
       sourceCodes = sourceCodes.Replace("%SubassemblyClassName_Proxy%", "SUPERFICIE_CATEGORIAS_SONDAGENS_2018");
       sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "4d907a807fd8433980a39ad5cedd4f00");
       sourceCodes = sourceCodes.Replace("%Version_Proxy%", "13.5.131.0");
       string[] assembliesReferenced = new string[] { "System.Windows.Forms.dll", "Microsoft.CSharp.dll", "System.dll" };
       // The stale DLL is removed first so the compiler writes a fresh file at the same path.
       if (System.IO.File.Exists(proxyDllPath))
       {
           System.IO.File.Delete(proxyDllPath);
       }
       CompileCodes(sourceCodes, assembliesReferenced,proxyDllPath);
   }
   InitializeMethods(proxyDllPath);
}
private static void InitializeMethods(string dllFile)
{
   // A load or lookup failure is thrown on with its cause, so it is not hidden behind later null fields.
   try
   {
       Assembly proxyAssembly = Assembly.LoadFrom(dllFile);
       // Passing true makes a missing type throw here instead of returning null.
       Type proxyType = proxyAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.SUPERFICIE_CATEGORIAS_SONDAGENS_2018", true);
       _DrawMethod = proxyType.GetMethod("Draw");
       _GetLogicalNamesMethod = proxyType.GetMethod("GetLogicalNames");
       _GetInputParametersMethod = proxyType.GetMethod("GetInputParameters");
       _GetOutputParametersMethod = proxyType.GetMethod("GetOutputParameters");
       _subassemblyProxy = Activator.CreateInstance(proxyType);
   }
   catch (System.Exception ex)
   {
       throw new System.ApplicationException("Failed to load proxy assembly " + dllFile, ex);
   }
}
private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
{
   // The third argument turns on debug information, and GenerateExecutable false makes the output
   // a library.
   System.CodeDom.Compiler.CompilerParameters compParams = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
   compParams.GenerateExecutable = false;
   using (Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider())
   {
       System.CodeDom.Compiler.CompilerResults results = provider.CompileAssemblyFromSource(compParams, new string[] { sourceCodes });
       if (results.Errors.HasErrors)
       {
           // Every compiler error is joined with newlines and appended straight after the message
           // text.
           throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, results.Errors.Cast<System.CodeDom.Compiler.CompilerError>()));
       }
   }
}
public void Draw()
{
   // A null argument array means a parameterless call, and any return value is discarded.
   _DrawMethod.Invoke(_subassemblyProxy, null);
}
public void GetLogicalNames()
{
   _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
}
public void GetOutputParameters()
{
   _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
}
public void GetInputParameters()
{
   _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
}
/// <summary>
/// These fields are static, so one proxy instance and one set of handles serve all wrappers.
/// </summary>
private static Object _subassemblyProxy;
private static System.Reflection.MethodInfo _DrawMethod;
private static System.Reflection.MethodInfo _GetLogicalNamesMethod;
private static System.Reflection.MethodInfo _GetInputParametersMethod;
private static System.Reflection.MethodInfo _GetOutputParametersMethod;
}
}
