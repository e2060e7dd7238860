namespace PlaceEngine.Common
{
	using System;
	using System.Reflection;

	public class AssemblyUtils
	{
		public static string GetDllPath(Type type)
		{
			Assembly asm = Assembly.GetAssembly(type);
			Uri uri = new Uri(asm.CodeBase);
			// AbsolutePath keeps URI escaping and forward slashes, so a space comes back as %20.
			string path = uri.AbsolutePath;

			return path;
		}
	}
}
