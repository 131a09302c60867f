/*
 * Parameterless callback type for event handlers in this namespace.
 */
using UnityEngine;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
}
