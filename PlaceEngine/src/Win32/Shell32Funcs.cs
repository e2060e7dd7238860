/*
 * Binds ShellExecuteW from shell32, with strings marshaled as Unicode, to open or run a file by
 * verb, arguments and show mode.
 */
using System;
using System.Runtime.InteropServices; // DllImport  

namespace PlaceEngine.Win32 {
	internal class Shell32Funcs {
		[DllImport("shell32.DLL", EntryPoint="ShellExecuteW", CharSet=CharSet.Unicode)]
		public static extern IntPtr ShellExecute(IntPtr hwnd,
				string lpOperation,
				string lpFile,
				string lpParameters,
				string lpDirectory,
				int nShowCmd);
	}
}
