/*
 * Exercises the bug overview's assign, fix, resolve, delete and reopen actions end to end. Each
 * test reports bugs through the game and can rewrite a stored bug's state and fixer with Seed. It
 * then drives the overview with GameHost commands and checks both what the server stored and which
 * rows the last frame showed. Rows gives the ids of the overview's rows, so a bug that leaves the
 * shown tab drops out of it.
 */
using System;
using System.Linq;
using Xunit;

[Collection("Game")]
public class AssignTests : GameTest
{
    [Fact]
    public void AssignSendsThePickedResponsiblesWhichBecomeTheDefaults()
    {
        Report("x");
        Report("y");
        Run("overview", "click Assign");
        Assert.Contains("label: Bug #1", Screen);

        // The two Any/name pairs set the accept and then the fix responsible, as the assertion
        // below checks; type 1 fills the first enabled text control, which holds the comment.
        Run("click Any", "click Programmer", "click Any", "click Artist", "type 1 take it", "click Assign");

        Bug bug = Stored(1);
        Assert.Equal((BugState.Assigned, "Programmer", "Artist", "take it"), (bug.state, bug.accept_responsible, bug.fix_responsible, bug.comment));
        Assert.Equal(new[] { 2 }, Rows());
        Run("click Assign");
        // Opening Assign again for bug 2 shows the last picks as the preselected responsibles.
        Assert.Equal(new[] { "button: Programmer", "button: Artist" }, Screen.Where(line => line == "button: Programmer" || line == "button: Artist"));
        Run("click Cancel");
        Assert.Equal(BugState.New, Stored(2).state);
        Assert.Equal(new[] { 2 }, Rows());
    }

    [Fact]
    public void AStoredResponsibleThatIsNoDeveloperFallsBackToTheDefault()
    {
        Report("x");
        Report("y");
        Seed(2, BugState.New, "Nobody");
        // Cancel drops the comment typed for bug 1, so bug 2's text area opens empty; Assign 2 is
        // the second button with that text.
        Run("overview", "click Assign", "type 1 for the first", "click Cancel", "click Assign 2");
        Assert.Contains("text area 1: ", Screen);

        Run("click Assign");
        Assert.Equal(("", "Any"), (Stored(2).comment, Stored(2).fix_responsible));
    }

    [Theory]
    [InlineData(BugState.New, "Fix", "AssignFix", BugState.Fixed)]
    [InlineData(BugState.New, "Resolve", "AssignFixResolve", BugState.Resolved)]
    [InlineData(BugState.Assigned, "Reassign", "Reassign", BugState.Assigned)]
    [InlineData(BugState.Assigned, "Fix", "Fix", BugState.Fixed)]
    [InlineData(BugState.Fixed, "Break", "Break", BugState.Assigned)]
    [InlineData(BugState.Fixed, "Resolve", "Resolve", BugState.Resolved)]
    public void EachActionSendsItsChangesAndReturnsToTheOverview(BugState tab, string button, string verb, BugState state)
    {
        Report("x");
        Report("y");
        Seed(1, tab, "Programmer");
        Seed(2, tab, "Programmer");
        // (int)tab indexes the tab names, so BugState's New, Assigned and Fixed must be 0, 1 and
        // 2.
        Run("overview", "click " + new[] { "Unassigned", "Assigned", "Fixed" }[(int)tab], "click " + button);
        bool reassign = verb == "Reassign";
        if (reassign)
            Run("click Programmer", "click Tester");

        Run("type 1 done", "click " + verb);

        Bug bug = Stored(1);
        Assert.Equal((state, "done"), (bug.state, bug.comment));
        // Only the verbs containing Fix (AssignFix, AssignFixResolve, Fix) stamp fix_source with
        // this machine's name.
        Assert.Equal(verb.Contains("Fix"), bug.fix_source.StartsWith(Environment.MachineName));
        Assert.Equal(reassign ? new[] { 1, 2 } : new[] { 2 }, Rows());
        if (reassign)
        {
            Assert.Equal(new[] { "Tester", "Programmer" }, new[] { bug.fix_responsible, Stored(2).fix_responsible });
            Assert.Contains("label: Tester", Screen);
        }
    }

    [Fact]
    public void DeleteNeedsAConfirmWithinThreeSeconds()
    {
        Report("x");
        Report("y");
        Run("overview", "click Delete");
        Assert.Contains("button: Confirm", Screen);
        // Waiting 3.5 seconds passes the three-second window, so the Confirm button is gone and
        // nothing was deleted.
        Run("wait 3.5");
        Assert.DoesNotContain("button: Confirm", Screen);
        Assert.Equal(2, Bugs().Count);

        Run("click Delete", "click Confirm");
        Assert.Equal(new[] { 2 }, Bugs().Select(b => b.id));
        Assert.Equal(new[] { 2 }, Rows());
    }

    [Fact]
    public void ReopenSendsAResolvedBugBackToUnassigned()
    {
        Report("x");
        Seed(1, BugState.Resolved);
        Run("overview", "click Resolved", "click Reopen");

        Assert.Equal(BugState.New, Stored(1).state);
        Assert.Empty(Rows());
        Run("click Unassigned");
        Assert.Equal(new[] { 1 }, Rows());
    }
}
