/*
 * Loads ScriptableObject databases from Resources under "DBs/" plus the type's full name, and
 * caches them. LeagueCarsDB is exposed as a ready-made property.
 */
using System.Collections.Generic;
using UnityEngine;
public class DBs : MonoBehaviour
{
    public static LeagueCarsDB LeagueCarsDB { get { return SingleCashedDB<LeagueCarsDB>.Get; } }

	public static class SingleCashedDB<T> where T : ScriptableObject
	{
		private static T dbInstance;
		public static T Get
		{
			get
			{
				// For example, LeagueCarsDB loads "DBs/LeagueCarsDB". A null result is retried on
				// the next access.
				if (dbInstance == null)
					dbInstance = Resources.Load<T>("DBs/" + typeof(T));
				return dbInstance;
			}
		}
	}

	public class MultiCashedDB<T> where T : ScriptableObject
	{
		static Dictionary<string, T> dbInstances = new Dictionary<string, T>();
		/// <summary>
		/// Use keySuffix to specify a survival, leaderboard, tipsociety number for example
		/// </summary>
		public static T Get(string keySuffix)
		{
			// For example, Get("3") loads "DBs/LeagueCarsDB3" once per suffix. A null result is
			// cached too.
			if (!dbInstances.ContainsKey(keySuffix))
				dbInstances.Add(keySuffix, Resources.Load<T>("DBs/" + typeof(T) + keySuffix));
			return dbInstances[keySuffix];
		}
	}
}
