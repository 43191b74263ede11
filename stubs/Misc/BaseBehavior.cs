// Stand-in for FullInspector: BaseBehavior, a MonoBehaviour base (no inspector here).
using UnityEngine;
namespace FullInspector
{
	public class BaseBehavior : MonoBehaviour
	{
	}
}
