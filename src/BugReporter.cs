/*
 * Captures the current screen, shows it in a full-screen form for an email and bug description,
 * and sends the report through `BugSender.PhoneHome`. The component is a lazily created singleton,
 * because `BugSender` calls back into `instance`. `ScreenShotAndSend` pauses game time, saves a
 * PNG, then polls until the file exists before the form opens. The callback `f` gets true from
 * `OnConnectionSuccess`, and false on cancel or polling timeout. A failed connection only shows a
 * notice for three seconds and keeps the form open.
 */
using System;
using UnityEngine;

/// <summary>
/// Bug Reporter.
/// Attach to a gameobject for reports about bugs in a game.
/// </summary>
[System.Serializable]
public class BugReporter : MonoBehaviour
{
	[System.NonSerialized]
	static BugReporter _instance;

	protected Texture2D texFile;

	protected Texture2D failFile;

	private bool showBugBox;
	private string email;
	private string bugDescript;

	private string imagePath;
	private string sceneName;
	private string[] attachments;

	private bool failed;

	private GUIStyle failTextStyle;

	private Action<bool> unlockCallback;

	public BugReporter ()
	{
		email = string.Empty;
		bugDescript = string.Empty;
	}

	public static BugReporter instance {
		get {
			// Unity's overloaded bool test also treats a destroyed instance as missing, so a fresh
			// `[BugReporter]` object is created.
			if (!_instance) {
				GameObject go = new GameObject ("[BugReporter]", typeof(BugReporter));
				_instance = go.GetComponent<BugReporter> ();
			}
			return _instance;
		}
	}

	public void ScreenShotAndSend (string scene_name, Action<bool> f, params string[] attachments_)
	{
		string folder = Application.persistentDataPath + "/Screenshots/";

		CheckIfFolderExists (folder);

		// Format it as dd hh mm ss
		imagePath =
			folder +
			DateTime.Now.Day + " " +
			DateTime.Now.Hour + " " +
			DateTime.Now.Minute + " " +
			DateTime.Now.Second;

		Time.timeScale = 0;

		// The screenshot is written at the end of the frame, not during this call, so the window
		// waits for the file instead of reading it here.
		Application.CaptureScreenshot (imagePath + ".png");

		sceneName = scene_name;
		attachments = attachments_;
		unlockCallback = f;

		WaitAndShowBugWindow (imagePath);
	}

	public void WaitAndShowBugWindow (string path)
	{
		WaitAndShowBugWindow (path, 0);
	}

	/// <summary>
	/// Polls every 0.1 s, giving up after about 1000 tries (around 100 s of delay time); the window
	/// then never opens and the callback gets false.
	/// </summary>
	public void WaitAndShowBugWindow (string path, int iterations)
	{
		if (iterations > 1000) {
			StopShowingBugBox (false);
			return;
		}

		if (System.IO.File.Exists (path + ".png"))
			ShowBugWindow (path);
		else
			TimeDelayFramework.Add (0.1f, () => WaitAndShowBugWindow (path, iterations + 1));
	}

	public void CheckIfFolderExists (string path)
	{
		if (!System.IO.Directory.Exists (path))
			System.IO.Directory.CreateDirectory (path);
	}

	public void ShowBugWindow (string imagePath)
	{
		// `LoadImage` resizes the texture to the PNG's own size, so the initial dimensions only
		// matter until then.
		texFile = new Texture2D (Screen.width, Screen.height);

		byte[] buffer = System.IO.File.ReadAllBytes (imagePath + ".png");

		texFile.LoadImage (buffer);

		showBugBox = true;
	}

	public void StopShowingBugBox (bool success)
	{
		bugDescript = string.Empty;
		email = string.Empty;
		showBugBox = false;
		// Resetting the fields first means the next report starts with an empty form.
		unlockCallback (success);
	}

	public void OnGUI ()
	{
		if (failTextStyle == null) {
			// `GUI.skin` can only be read inside `OnGUI`, hence the lazy setup here.
			failTextStyle = new GUIStyle (GUI.skin.label);
			failTextStyle.normal.textColor = Color.white;
			failTextStyle.alignment = TextAnchor.MiddleCenter;
		}

		if (showBugBox) {
			GUI.depth = 1;
			GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
			GUILayout.Box (string.Empty, GUILayout.Height (Screen.height), GUILayout.Width (Screen.width));
			GUILayout.EndArea ();
			GUI.depth = 0;

			GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
			GUILayout.BeginVertical ();

			GUILayout.BeginHorizontal ();
			GUILayout.Space (Screen.width / 4);
			if (failed)
				GUILayout.Label ("Connection failed", failTextStyle, GUILayout.Height (Screen.height / 2), GUILayout.Width (Screen.width / 2));
			else
				GUILayout.Box (texFile, GUILayout.Height (Screen.height / 2), GUILayout.Width (Screen.width / 2));
			GUILayout.EndHorizontal ();

			Rect rectEmailLabel = GUILayoutUtility.GetRect (Screen.width, 24); 
			GUI.Label (rectEmailLabel, "Email (if you allow us to contact you)");

			Rect rectEmailTextField = GUILayoutUtility.GetRect (Screen.width, 24);
			email = GUI.TextField (rectEmailTextField, email);

			Rect rectBugDescriptLabel = GUILayoutUtility.GetRect (Screen.width, 24); 
			GUI.Label (rectBugDescriptLabel, "Description of bug *");

			// This fills what is left below the half-height image after the fixed rows. At a
			// height of 1080 the area is 1080 − (102 + 540) = 438 px.
			Rect rectBugDescriptArea = GUILayoutUtility.GetRect (Screen.width, Screen.height - (102f + Screen.height / 2f));
			bugDescript = GUI.TextArea (rectBugDescriptArea, bugDescript);

			GUILayout.BeginHorizontal ();

			Rect cancel = GUILayoutUtility.GetRect (Screen.width / 2, 24);
			bool t_cancel = GUI.Button (cancel, "Cancel");

			Rect send = GUILayoutUtility.GetRect (Screen.width / 2, 24);
			bool t_send = GUI.Button (send, "Send Bugreport");

			GUILayout.EndHorizontal ();

			// The priority is fixed at "Low". `PhoneHome` runs synchronously and ends by calling
			// `OnConnectionFailed` or `OnConnectionSuccess` on this instance.
			if (t_send)
				BugSender.PhoneHome (imagePath, "Low", bugDescript, email, sceneName, attachments);

			if (t_cancel)
				StopShowingBugBox (false);
			
			GUILayout.EndVertical ();
			GUILayout.EndArea ();
		}
	}

	public void OnConnectionFailed ()
	{
		failed = true;

		// The check `if (this)` skips the reset if the component was destroyed during the three
		// seconds.
		TimeDelayFramework.Add (3f, () => {
			if (this)
				failed = false;
		});
	}

	public void OnConnectionSuccess ()
	{
		StopShowingBugBox (true);
	}
}
