/*
 * Callback type for event handlers that take a CEvent argument.
 */
using UnityEngine;


namespace UnionAssets.FLE
{	
	public delegate void DataEventHandlerFunction(CEvent e);
}
