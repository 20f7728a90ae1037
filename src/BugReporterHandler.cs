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
