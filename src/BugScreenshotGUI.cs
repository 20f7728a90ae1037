/*
 * Shows one bug's screenshot, fetched from the server by `SetBug`, scaled to fit the given area.
 * Any mouse press returns to the parent overview. `SetBug` and `SetParentOverview` must both run
 * before drawing.
 */
using UnityEngine;

[System.Serializable]
public class BugScreenshotGUI
{
	[System.NonSerialized]
	public IBugScreenshot window; 

	private Bug bug;
	private Texture2D responseAsTexture;
	private bool initializedSize;
	private IBugOverview parentOverview;


	public void OnGUI ()
	{
		OnGUI (responseAsTexture.width, responseAsTexture.height);
	}

	public void OnGUI (int width, int height)
	{
		// The host window is resized only once, on the first draw.
		if (!initializedSize && window != null) {
			initializedSize = true;
			window.SetWindowDimension (width, height);
		}

		Rect r = new Rect (0, 0, width, height);
		GUI.DrawTexture (r, responseAsTexture, ScaleMode.ScaleToFit);

		if (Event.current.type == EventType.MouseDown)
			parentOverview.ShowOverview ();
	}

	public void SetBug (Bug b)
	{
		bug = b;
		responseAsTexture = BugUtility.GetTexture (bug);
	}

	public void SetParentOverview (IBugOverview ovg)
	{
		parentOverview = ovg;
	}
}
