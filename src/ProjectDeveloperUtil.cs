/*
 * Turns developer and fixer enum values into their member names, mapping Any to an empty string.
 */
using UnityEngine;

using System;

public static class ProjectDeveloperUtil
{
	public static string GetString(ProjectDeveloper d)
	{
		if(d != ProjectDeveloper.Any)
			return Enum.GetName(typeof(ProjectDeveloper),d);
		else
			return  string.Empty;
	}

	public static string GetString(ProjectFixer f)
	{
		return Enum.GetName(typeof(ProjectFixer),f);
	}
}
