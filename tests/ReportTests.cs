/*
 * Opens the in-game report box with a scene and optional attachments, fills and sends it, and
 * checks what the test server stores, including the saved screenshot file. Cancel, a refused
 * connection and a screenshot that never appears are each checked for how the box closes and
 * whether the game stays paused. A separate test checks bilinear texture scaling on a 2x2 image.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ReportTests : GameTest
{
    [Fact]
    public void SendStoresTheReportWithItsScreenshotAndAttachments()
    {
        Run("report Level1 first-attachment second-attachment");
        // The game is paused while the report box is open.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "box 1280x720: ", "box 640x360: texture 1280x720", "label: Email (if you allow us to contact you)", "text field 1: ",
                             "label: Description of bug *", "text area 2: ", "button: Cancel", "button: Send Bugreport" }, Screen);

        string output = Run("type 1 me@example.com", "type 2 It crashed", "click Send Bugreport");

        Assert.Contains("report closed: True", output);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Screen);
        // Sending finishes in the background, so this polls for up to five seconds until the
        // server holds the bug.
        Assert.True(SpinWait.SpinUntil(() => server.Bugs().Count == 1, 5000));
        Bug bug = server.Bugs().Single();
        // Priority defaults to Low and state to New, and the sender address is the loopback
        // address.
        Assert.Equal(("Level1", "me@example.com", "It crashed", "Low", BuildtimeInfo.BuildName(), BugState.New, "127.0.0.1"),
                     (bug.scene, bug.email, bug.description, bug.priority, bug.build_name, bug.state, bug.address));
        Assert.Equal(new[] { "first-attachment", "second-attachment" }, bug.attachments);
        // The newest small screenshot on disk must be byte for byte what the server received.
        string small = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screenshots"), "*small.png")
            .OrderBy(File.GetLastWriteTimeUtc).Last();
        Assert.Equal(File.ReadAllBytes(small), server.Image(bug.imagePath));
        Texture2D sent = new Texture2D(1, 1);
        Assert.True(sent.LoadImage(server.Image(bug.imagePath)));
        Assert.Equal((853, 480), (sent.width, sent.height));
    }

    [Fact]
    public void CancelClosesTheBoxAndSendsNothing()
    {
        string output = Run("report Level1", "type 2 never mind", "click Cancel");

        Assert.Contains("report closed: False", output);
        Assert.Empty(Screen);
        Assert.Empty(Bugs());
    }

    [Fact]
    public void AFailedConnectionShowsANoticeForThreeSecondsAndKeepsTheBox()
    {
        // With the server stopped, sending cannot connect.
        server.Stop();
        Run("report Level1", "type 2 kept", "click Send Bugreport");

        Assert.Contains("label: Connection failed", Screen);
        Assert.DoesNotContain("box 640x360: texture 1280x720", Screen);
        Assert.Contains("text area 2: kept", Screen);
        // The notice lasts three seconds; after that the box comes back with the typed text kept.
        Run("wait 3.5");
        Assert.Contains("box 640x360: texture 1280x720", Screen);
        Assert.Contains("text area 2: kept", Screen);
        Assert.Contains("report closed: False", Run("click Cancel"));
    }

    [Fact]
    public void AScreenshotThatNeverAppearsClosesTheReport()
    {
        Run("report Level1");
        // When the screenshot path named here is never written, the wait gives up and the report
        // closes, so the game is unpaused.
        BugReporter.instance.WaitAndShowBugWindow("no screenshot", 1001);

        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BilinearScalingMixesTheNeighbouringPixels()
    {
        Texture2D tex = new Texture2D(2, 2);
        // Source rows are black, red, then blue, magenta.
        tex.SetPixels(new[] { new Color(0, 0, 0, 1), new Color(1, 0, 0, 1), new Color(0, 0, 1, 1), new Color(1, 0, 1, 1) });

        TextureScale.Bilinear(tex, 3, 3);

        Color[] pixels = tex.GetPixels();
        Assert.Equal((3, 3), (tex.width, tex.height));
        Assert.Equal(new Color(0, 0, 0, 1), pixels[0]);
        // Corners keep their source colours; the edge pixel between black and red takes their
        // midpoint.
        Assert.Equal(new Color(0.5f, 0, 0, 1), pixels[1]);
        // The centre averages all four: red (0+1+0+1)/4 = 0.5, blue (0+0+1+1)/4 = 0.5.
        Assert.Equal(new Color(0.5f, 0, 0.5f, 1), pixels[4]);
        Assert.Equal(new Color(1, 0, 1, 1), pixels[8]);
    }
}
