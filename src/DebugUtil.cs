/*
 * Logs a message built with string.Format from a format string and arguments.
 */
using UnityEngine;

public class DebugUtil
{
	public static void Print(string format, params object[] args)
	{
		Debug.Log(string.Format(format, args));
	}
}
