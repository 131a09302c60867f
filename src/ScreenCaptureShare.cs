/*
 * Share sets a flag; the next OnPostRender clears it and logs a message.
 */
using UnityEngine;

public class ScreenCaptureShare : MonoBehaviour {
	private bool _shareCapture;

	public void Share()
	{
		_shareCapture = true;
	}

	public void OnPostRender()
	{
		if (!_shareCapture)
			return;
		_shareCapture = false;

				
		print("OnPostRender Capture");
	}
}
