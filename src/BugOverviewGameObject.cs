/*
 * Hosts the bug-tracker screens at runtime on a game object. The field `mode` picks which one of
 * five sub-GUIs draws in each `OnGUI` pass, and the `Show…` methods switch it, handing the chosen
 * bug to that sub-GUI first. Each sub-GUI is created on first access and gets this object as its
 * parent, so it can call back into `ShowOverview` or the other `Show…` methods. The `Update…` and
 * `RemoveFromList` calls are passed straight on to the overview GUI.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BugOverviewGameObject : MonoBehaviour, IBugOverview, IBugAssign
{

	[System.NonSerialized]
	private BugOverviewGUI _overview;

	[System.NonSerialized]
	private BugAssignGUI _assigner;

	[System.NonSerialized]
	private BugDetailsGUI _details;

	[System.NonSerialized]
	private BugAttachmentsGUI _attachments;

	[System.NonSerialized]
	private BugScreenshotGUI _screenshot;

	/// <summary>
	/// Selects the single sub-GUI drawn by `OnGUI`, and only the `Show…` methods change it.
	/// </summary>
	private BugGameObjectMode mode;

	#region IBugOverview

	/// <summary>
	/// Sub-GUI fields are marked non-serialized, so after any reload they are rebuilt here on the
	/// next access. Only overview and assigner get `window` set. The others are wired solely
	/// through `SetParentOverview`.
	/// </summary>
	public BugOverviewGUI overview {
		get {
			if (_overview == null) {
				_overview = new BugOverviewGUI ();
				_overview.window = this;
			}
			return _overview;
		}
	}

	public BugAssignGUI assigner {
		get {
			if (_assigner == null) {
				_assigner = new BugAssignGUI ();
				_assigner.SetParentOverview (this);
				_assigner.window = this;
			}
			return _assigner;
		}
	}

	public BugDetailsGUI details {
		get {
			if (_details == null) {
				_details = new BugDetailsGUI ();
				_details.SetParentOverview (this);
			}
			return _details;
		}
	}

	public BugAttachmentsGUI attachments {
		get {
			if (_attachments == null) {
				_attachments = new BugAttachmentsGUI ();
				_attachments.SetParentOverview (this);
			}
			return _attachments;
		}
	}

	public BugScreenshotGUI screenshot {
		get {
			if (_screenshot == null) {
				_screenshot = new BugScreenshotGUI ();
				_screenshot.SetParentOverview (this);
			}
			return _screenshot;
		}
	}

	#endregion

	public void OnGUI ()
	{
		// Screenshot is drawn at full screen size. Because its `window` is never set here,
		// `BugScreenshotGUI` skips its `SetWindowDimension` step.
		if (mode == BugGameObjectMode.Overview)
			overview.OnGUI ();
		else if (mode == BugGameObjectMode.Assigner)
			assigner.OnGUI ();
		else if (mode == BugGameObjectMode.Screenshot)
			screenshot.OnGUI (Screen.width, Screen.height);
		else if (mode == BugGameObjectMode.Details)
			details.OnGUI ();
		else if (mode == BugGameObjectMode.Attachments)
			attachments.OnGUI ();
	}

	public bool InEditor ()
	{
		// Reports to the sub-GUIs that this host is the in-game one, not an editor window.
		return false;
	}

	public void Refresh ()
	{
	}

	public void RemoveFromList (Bug b)
	{
		overview.RemoveFromList (b);
	}

	public void UpdateBugComment (int id, string comment)
	{
		overview.UpdateBugComment (id, comment);
	}

	public void UpdatePriority (int id, string p)
	{
		overview.UpdatePriority (id, p);
	}

	public void UpdateContactResponsible (int id, string r)
	{
		overview.UpdateContactResponsible (id, r);
	}

	public void UpdateBugFixer (int id, string f)
	{
		overview.UpdateBugFixer (id, f);
	}

	public void ShowOverview ()
	{
		mode = BugGameObjectMode.Overview;
	}

	public void ShowScreenshot (Bug b)
	{
		mode = BugGameObjectMode.Screenshot;
		screenshot.SetBug (b);
	}

	public void ShowAssigner (Bug b, BugAssignAction a)
	{
		mode = BugGameObjectMode.Assigner;
		// The verb shown is the name of the enum member `a`.
		assigner.SetActionVerb (Enum.GetName (typeof(BugAssignAction), a));
		assigner.SetBug (b, a);
	}

	/// <summary>
	/// The assigner closes back to the overview.
	/// </summary>
	public void CloseWindow ()
	{
		// Switching mode is enough to close, since the assigner object is kept and reused on its
		// next `SetBug`.
		ShowOverview ();
	}

	public void ShowDetails (Bug b)
	{
		mode = BugGameObjectMode.Details;
		details.SetBug (b);
	}

	public void ShowAttachments (Bug b)
	{
		mode = BugGameObjectMode.Attachments;
		attachments.SetBug (b);
	}
}
