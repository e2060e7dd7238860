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
			// LocalPath undoes URI escaping, so a space in a folder name comes back as a space.
			string path = uri.LocalPath;

			return path;
		}
	}
}
