/*
 * Checks that a Bug survives ToYaml and FromYaml field for field, and that records older than
 * format 1.3 lose their priority. It also checks that odd or legacy values are read leniently, and
 * that BugAttachments round-trips awkward strings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

public class BugRecordTests
{
    static Bug Sample(string priority)
    {
        Bug bug = new Bug(7, BugState.Fixed, new DateTime(2014, 3, 5, 9, 7, 11), "10.1.2.3", "me@example.com",
                          "screenshots/7.png", priority, "Level1", "2014-09-29 19:22", "It crashed:\n  twice", "seen 'twice'",
                          "Programmer", "Artist", "host 2014-03-06", "Tester", "Producer", "log.txt", "save: 1");
        bug.settings = "quality: high";
        bug.saved_game = "slot 2";
        return bug;
    }

    [Fact]
    public void ToYamlThenFromYamlGivesBackEveryField()
    {
        Bug bug = Sample("High");

        Bug read = Bug.FromYaml(bug.ToYaml(), Bug.formatVersion);

        foreach (FieldInfo field in typeof(Bug).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (field.Name != "attachments")
                Assert.Equal(field.GetValue(bug), field.GetValue(read));
        Assert.Equal(new List<string> { "log.txt", "save: 1" }, read.attachments);
        // The time 09:07:11 shows as 2014-03-05 09:07, without seconds.
        Assert.Equal("2014-03-05 09:07", read.timeAsString);
    }

    [Theory]
    [InlineData("1.2", "Low")]
    [InlineData("0.9", "Low")]
    [InlineData("1.3", "High")]
    [InlineData("2.0", "High")]
    public void RecordsOlderThan1_3HaveTheirPriorityReset(string version, string priority)
    {
        // Versions 0.9 and 1.2 read High back as Low, while 1.3 and 2.0 keep it.
        Assert.Equal(priority, Bug.FromYaml(Sample("High").ToYaml(), version).priority);
    }

    [Fact]
    public void FromYamlToleratesOddValuesAndTheOldSettingsKey()
    {
        // The unparsable id becomes 0 and state 2 maps to Fixed. The date without a time gives
        // DateTime.MinValue, and the old settings_config key fills settings.
        Bug read = Bug.FromYaml("Record:\n  id: seven\n  state: 2\n  time: 2014-03-05\n  settings_config: low\n", Bug.formatVersion);

        Assert.Equal(0, read.id);
        Assert.Equal(BugState.Fixed, read.state);
        Assert.Equal(DateTime.MinValue, read.time);
        Assert.Equal("low", read.settings);
        Assert.Throws<IndexOutOfRangeException>(() => Bug.FromYaml("Bug:\n  id: 1\n", "1"));
    }

    [Fact]
    public void AttachmentsRoundTrip()
    {
        // Items with a colon, a line break or no text at all must come back unchanged and in
        // order.
        List<string> attachments = new List<string> { "first", "key: value", "two\nlines", "" };

        BugAttachments read = BugAttachments.FromYaml(new BugAttachments(attachments).ToYaml());

        Assert.Equal(attachments, read.attachments);
    }
}
