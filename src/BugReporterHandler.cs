/*
 * Declares the shared vocabulary for the bug reporting windows: serializable enums for window
 * mode, assign actions, bug state and priority, plus interfaces through which those windows call
 * back into the code that hosts them.
 */
using System;
using System.Runtime;
using Boo.Lang;
using Boo.Lang.Runtime;

using UnityEngine;
using System.Net.Sockets;

using YamlDotNet.RepresentationModel;

[System.Serializable]
public enum BugGameObjectMode
{
	Overview,
	Assigner,
	Details,
	Attachments,
	Screenshot
}

[System.Serializable]
public enum BugAssignAction
{
	Assign,
	AssignFix, 
	AssignFixResolve, 
	Reassign,
	Fix,
			Break,
	Resolve
}

[System.Serializable]
public enum BugState
{
			New,
			Assigned,
			Fixed,
			Resolved
}

/// <summary>
/// Members take implicit values from 0 in declared order, so Low is 0 and Declined is 4.
/// </summary>
[System.Serializable]
public enum BugPriority
{
			Low,
			High,
			Critical,
			Longterm,
			Declined
}

public interface IBugAssign
{
	void CloseWindow();
}

/// <summary>
/// Update methods address a bug by int id and pass the new value as a string, while the Show
/// methods take the Bug itself.
/// </summary>
public interface IBugOverview
{
	bool InEditor();
	void Refresh();
	void RemoveFromList(Bug b);
	void UpdateBugComment(int id, string comment);
	void UpdatePriority(int id, string p);
	void UpdateContactResponsible(int id, string r);
	void UpdateBugFixer(int id, string f);
	void ShowOverview();
	void ShowScreenshot(Bug b);
	void ShowAssigner(Bug b, BugAssignAction a);
	void ShowDetails(Bug b);
	void ShowAttachments(Bug b);
}

public interface IBugScreenshot
{
	void SetWindowDimension(int width, int height);
}
