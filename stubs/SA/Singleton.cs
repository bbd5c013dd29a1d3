// Stand-in for the native-plugin package's singleton pattern (SA.Common.Pattern): it behaves as the
// project's own Singleton<T>.
using UnityEngine;

namespace SA.Common.Pattern
{
	public class Singleton<T> : global::Singleton<T> where T : MonoBehaviour
	{
	}
}
