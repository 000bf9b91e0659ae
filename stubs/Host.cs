// Stand-in for the host CAD program that loads subassemblies: it loads the subassembly library named
// first on its command line, creates its class and calls the methods named after it, in order.
using System;
using System.Linq;
using System.Reflection;
static class Host
{
static void Main(string[] args)
{
   Type subassemblyType = Assembly.LoadFrom(args[0]).GetType("Subassembly.SUPERFICIE_CATEGORIAS_SONDAGENS_2018", true);
   object subassembly = Activator.CreateInstance(subassemblyType, true);
   foreach (string methodName in args.Skip(1))
   {
       subassemblyType.GetMethod(methodName).Invoke(subassembly, null);
   }
}
}
