/*
 * Holds a plugin's assembly path and full type name, and builds an instance by loading that
 * assembly and creating the type.
 */
using System;
using System.Reflection;

namespace PlaceEngine.Plugin
{
	public class PluginInfo
	{
		private string path;
		private string typeFullName;

		public PluginInfo(string path, string typeFullName)
		{
			this.path = path;
			this.typeFullName = typeFullName;
		}

		public string Path {
			get	{
				return path;
			}
			set {
				path = value;
			}
		}

		public string TypeFullName {
			get {
				return typeFullName;
			}
			set {
				typeFullName = value;
			}
		}

		public PEPluginBase CreateInstance()
		{
			try {
				Assembly asm = Assembly.LoadFrom(path);
				return (PEPluginBase)asm.CreateInstance(typeFullName);
			}
			catch (Exception) {
				// Any load, cast or construction failure gives null, and so does an unknown type
				// name.
				return null;
			}
		}
	}
}
