/// <summary>
/// The team. Any comes first: it stands for no developer in particular.
/// </summary>
[System.Serializable]
public enum ProjectDeveloper
{
	Any,
	Programmer,
	Artist,
	Designer,
	Tester,
	Producer
}

/// <summary>
/// Must keep the names and values of ProjectDeveloper: BugAssignGUI parses one and casts it to
/// the other.
/// </summary>
[System.Serializable]
public enum ProjectFixer
{
	Any,
	Programmer,
	Artist,
	Designer,
	Tester,
	Producer
}
