// Stand-in for the host CAD program that loads subassemblies: the proxy template that it ships beside
// its executable. Each call stands in for the host's drawing runtime and names itself and what was filled in.
using System;
namespace Autodesk.SubassemblyComposer.CivilRuntime
{
public class %SubassemblyClassName_Proxy%
{
public void Draw()
{
   Console.WriteLine("Draw %XamlFileName_Proxy% %Version_Proxy%");
}
public void GetLogicalNames()
{
   Console.WriteLine("GetLogicalNames %XamlFileName_Proxy% %Version_Proxy%");
}
public void GetInputParameters()
{
   Console.WriteLine("GetInputParameters %XamlFileName_Proxy% %Version_Proxy%");
}
public void GetOutputParameters()
{
   Console.WriteLine("GetOutputParameters %XamlFileName_Proxy% %Version_Proxy%");
}
}
}
