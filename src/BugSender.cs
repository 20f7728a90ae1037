/*
 * Sends one bug report to the reporter server. If connecting throws, it tells `BugReporter` and
 * stops. Otherwise it scales the screenshot to 480 px high, keeping the aspect ratio, and saves
 * that copy beside the original as "…small.png". It then writes the PNG length, the format
 * version, the bug as YAML and the PNG bytes before reporting success.
 */
using System;
using UnityEngine;
using System.Net.Sockets;
using System.IO;

[Serializable]
public class BugSender
{
	public static void PhoneHome (string imagePath, string priority, string descript, string email, string sceneName, params string[] attachments)
	{
        TcpClient client;
        try
        {
            client = ServerConnection.ReporterConnection();
        }
        catch (Exception e)
        {
            Debug.Log("Connection failed\n" + e);
            BugReporter.instance.OnConnectionFailed();
            return;
        }

		// Load and process image

		byte[] png = File.ReadAllBytes (imagePath + ".png");

		Texture2D tex = new Texture2D (Screen.width, Screen.height);
		tex.LoadImage (png);

		// For example, 1920×1080 gives 1.777…, so width = (int)853.33 = 853 and the image becomes
		// 853×480.
		float scalingFactor = (float)tex.width / tex.height;

		int width = (int)(480 * scalingFactor);
		TextureScale.Bilinear (tex, width, 480);

		byte[] formated = tex.EncodeToPNG ();
		UnityEngine.Object.Destroy (tex);

		File.WriteAllBytes (imagePath + "small.png", formated);

		NetworkStream n = client.GetStream ();

		Bug bug = new Bug (
			0,
			BugState.New, 
			new DateTime(), 
			string.Empty, 
			email, 
			string.Empty, 
			priority, 
			sceneName, 
			BuildtimeInfo.BuildName (),
			descript, 
			string.Empty,
			attachments
		);

		BinaryWriter bw = new BinaryWriter (n);
		// The length goes first so the server knows how many PNG bytes follow the two strings.
		bw.Write ((UInt32)formated.Length);
		bw.Write (Bug.formatVersion);
		bw.Write (bug.ToYaml ());
		bw.Write (formated);

		client.Close ();

        // Release lock
        BugReporter.instance.OnConnectionSuccess ();
	}
}
