/*
 * Gives each severity, ERROR, INFO and TRACE, a static entry point that passes the message, its
 * severity tag and an optional exception to one of two private Out overloads; WriteLine behaves
 * like Trace without an exception.
 */
using System;

namespace PlaceEngine
{
	/// <summary>
	/// デバッグ出力用
	/// </summary>
	public class Debug
	{
		public static void Error(string message)
		{
			Out(message, "ERROR");
		}
		public static void Info(string message)
		{
			Out(message, "INFO");
		}
		public static void Trace(string message)
		{
			Out(message, "TRACE");
		}

		public static void Error(string message, Exception e)
		{
			Out(message, "ERROR", e);
		}
		public static void Info(string message, Exception e)
		{
			Out(message, "INFO", e);
		}

		public static void Trace(string message, Exception e)
		{
			Out(message, "TRACE", e);
		}

		/// <summary>
		/// Traceエイリアス
		/// </summary>
		public static void WriteLine(string message)
		{
			Out(message, "TRACE");
		}


		private static void Out(string message, string kind)
		{
		}

		private static void Out(string message, string kind, Exception e)
		{
		}
	}
}
