/*
 * Hands out one lock object per name, created on first request; thisLock guards the dictionary, so
 * concurrent callers asking for the same name get the same object.
 */
using System.Collections.Generic;

namespace PlaceEngine.Common
{
	public class LockObject
	{
		static private object thisLock = new object();
		static private Dictionary<string, object> lockObjects = new Dictionary<string, object>();

		/// <summary>
		/// 名前ロックオブジェクトを取得
		/// </summary>
		public static object Get(string name)
		{
			lock (thisLock)
			{
				object result;
				if (lockObjects.TryGetValue(name, out result))
				{
					return result;
				}
				else
				{
					result = new object();
					lockObjects[name] = result;
					return result;
				}
			}
		}
	}
}
