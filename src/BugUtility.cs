using UnityEngine;
using System.Net.Sockets;
using System.IO;

/// <summary>
/// Sends bug state changes to the editor server and fetches bug screenshots from it. Each call
/// opens its own connection, writes a command string and closes it. `AssignBug`, `FixBug` and
/// `ResolveBug` set the state and then push all editable fields with `ChangeResponsible`.
/// </summary>
public static class BugUtility
{
	public static void AssignBug (Bug bug)
	{
		bug.state = BugState.Assigned;

		ChangeResponsible (bug);
	}

	public static void FixBug (Bug bug)
	{
		bug.state = BugState.Fixed;

		ChangeResponsible (bug);
	}

	public static void ResolveBug (Bug bug)
	{
		bug.state = BugState.Resolved;

		ChangeResponsible (bug);
	}

	public static void ChangeResponsible (Bug bug)
	{
		TcpClient client = ServerConnection.EditorConnection ();

		NetworkStream n = client.GetStream ();
		BinaryWriter bw = new BinaryWriter (n);
		// `BinaryWriter` writes strings length-prefixed, so the server reads the command, then the
		// state as an int, then five strings in this order.
		bw.Write ("BugChanges " + bug.id);

		bw.Write ((int)bug.state);
		bw.Write (bug.comment);
		bw.Write (bug.accept_responsible);
		bw.Write (bug.fix_responsible);
		bw.Write (bug.fix_source);
		bw.Write (bug.resolution_responsible);

		bw.Close ();
		client.Close ();
	}

	public static Texture2D GetTexture (Bug bug)
	{
		TcpClient client = ServerConnection.EditorConnection ();

		NetworkStream n = client.GetStream ();
		BinaryWriter bw = new BinaryWriter (n);
		BinaryReader br = new BinaryReader (n);

		bw.Write ("Image " + bug.imagePath);

		// The reply is an Int32 byte count followed by that many image bytes.
		int index = br.ReadInt32 ();
		byte[] response = br.ReadBytes (index);

		// The 4×4 size is only a starting size. `LoadImage` replaces it with the decoded image's
		// own dimensions.
		Texture2D responseAsTexture = new Texture2D (4, 4, TextureFormat.RGB24, false);
		responseAsTexture.LoadImage (response);

		br.Close ();
		bw.Close ();
		client.Close ();

		return responseAsTexture;
	}
}
