/*
 * Drives the bug overview screen through text commands and reads the rendered screen lines to
 * check tabs, columns, rows and dialogs. Bugs are created with Report, numbered in report order
 * from 1, and Seed moves a stored bug to another state, sometimes with a responsible role. The
 * Game collection keeps these tests from running in parallel with the other classes in that
 * collection.
 */
using System.Linq;
using Xunit;

[Collection("Game")]
public class OverviewTests : GameTest
{
    /// <summary>The column labels of the tab shown.</summary>
    static string[] Columns()
    {
        int id;
        // Skips to the ID header and takes label lines until one parses as an integer, which is
        // the first row's ID cell; Substring(7) drops the seven characters of "label: ", e.g.
        // labels ID, Pr, Description, Comments stop at "label: 1".
        return Screen.SkipWhile(line => line != "label: ID").TakeWhile(line => line.StartsWith("label: ") && !int.TryParse(line.Substring(7), out id))
            .Select(line => line.Substring(7)).ToArray();
    }

    [Fact]
    public void EachTabListsItsBugsWithItsColumns()
    {
        Report("one");
        Report("two");
        Report("three");
        Report("four");
        // Bugs 2 to 4 leave the New state, so only bug 1 stays on the default Unassigned tab.
        Seed(2, BugState.Assigned, "Artist");
        Seed(3, BugState.Fixed, "Tester");
        Seed(4, BugState.Resolved);

        Run("overview");
        Assert.Contains("button: Unassigned (selected)", Screen);
        Assert.Equal(new[] { "ID", "Pr", "Description", "Comments" }, Columns());
        Assert.Equal(new[] { 1 }, Rows());
        // From the first row to the end of the screen, the row must be exactly these cells and
        // action buttons.
        Assert.Equal(new[] { "label: 1", "label: [image 16x16]", "text area (disabled): one", "text area (disabled): ",
                             "button: Details", "button: Screenshot", "button: Assign", "button: Fix", "button: Resolve", "button: Delete" },
                     Screen.SkipWhile(line => line != "label: 1"));
        Run("click Assigned");
        Assert.Equal(new[] { "ID", "Pr", "Description", "Comments", "Acceptor", "Fixer", "Resolver" }, Columns());
        Assert.Equal(new[] { 2 }, Rows());
        Assert.Contains("label: Artist", Screen);
        Assert.Contains("button: Reassign", Screen);
        Run("click Fixed");
        Assert.Equal(new[] { "ID", "Pr", "Description", "Comments", "Fixer", "Fix Source" }, Columns());
        Assert.Equal(new[] { 3 }, Rows());
        Assert.Contains("button: Break", Screen);
        Run("click Resolved");
        Assert.Equal(new[] { "ID", "Pr", "Description", "Comments", "Resolver", "Contact" }, Columns());
        Assert.Equal(new[] { 4 }, Rows());
        Assert.Contains("button: Reopen", Screen);
        // All Open lists the assigned and fixed bugs next to the new one, but not the resolved bug
        // 4.
        Run("click All Open");
        Assert.Equal(new[] { "ID", "Pr", "Description", "Comments", "State", "Fixer", "Resolver" }, Columns());
        Assert.Equal(new[] { 1, 2, 3 }, Rows());

        // A report filed while the tab is shown does not appear until Refresh reloads the list.
        Report("five");
        Assert.Equal(new[] { 1, 2, 3 }, Rows());
        Run("click Refresh");
        // The new report is bug 5, after four earlier reports.
        Assert.Equal(new[] { 1, 2, 3, 5 }, Rows());
    }

    [Fact]
    public void TheFilterNarrowsTheRowsAndABrokenOneShowsThemAll()
    {
        Report("alpha crash");
        Report("beta freeze");
        Report("gamma CRASH");

        // The filter matches regardless of case, so "CRASH" in bug 3 also matches.
        Run("overview", "type 1 crash");
        Assert.Equal(new[] { 1, 3 }, Rows());
        // A filter text that cannot be applied shows every row instead of none.
        Run("type 1 ([");
        Assert.Equal(new[] { 1, 2, 3 }, Rows());
    }

    [Fact]
    public void TheFixerPopupNarrowsTheAssignedTab()
    {
        Report("a");
        Report("b");
        Seed(1, BugState.Assigned, "Programmer");
        Seed(2, BugState.Assigned, "Artist");

        Run("overview", "click Assigned");
        Assert.Equal(new[] { 1, 2 }, Rows());
        // The Any button opens the fixer choice window, and choosing an entry closes it and
        // filters the tab.
        Run("click Any");
        Assert.Contains("window: Fix responsible", Screen);
        Run("click Programmer");
        Assert.DoesNotContain("window: Fix responsible", Screen);
        Assert.Equal(new[] { 1 }, Rows());
        // The button now reads Programmer, and choosing Any there removes the filter again.
        Run("click Programmer", "click Any");
        Assert.Equal(new[] { 1, 2 }, Rows());
    }

    [Fact]
    public void DetailsShowTheBugAndSendItsChanges()
    {
        Report("It crashed");
        Run("overview", "click Details");
        Assert.Contains("label: Bug #1", Screen);
        Assert.Contains("texture 853x480 in 1280x200", Screen);
        Assert.Contains("text area (disabled): It crashed", Screen);
        Assert.Contains("label: New", Screen);
        Assert.Contains("label: me@example.com", Screen);
        Assert.Contains("label: Level1", Screen);

        // Saving sends the comment through to the stored bug.
        Run("type 1 needs a repro", "click Save comment");
        Assert.Equal("needs a repro", Stored(1).comment);
        // The priority button shows the current value, Low, and opens the Priority window.
        Run("click Low");
        Assert.Contains("window: Priority", Screen);
        Run("click Critical");
        Assert.Equal("Critical", Stored(1).priority);
        Run("click Any", "click Tester");
        Assert.Equal("Tester", Stored(1).contact_responsible);
        Run("click Back");
        // Back returns to the overview, which now shows the saved comment.
        Assert.Contains("text area (disabled): needs a repro", Screen);
    }

    [Fact]
    public void AttachmentsStepWithPreviousAndNext()
    {
        // Arguments after the description become the bug's attachments.
        Report("x", "first", "second");
        Run("overview", "click Details", "click Attachments");
        Assert.Contains("label: Bug #1 attachments", Screen);
        // At the first attachment Previous is disabled, and Next is disabled at the last one.
        Assert.Contains("button: Previous (disabled)", Screen);
        Assert.Contains("text area (disabled): first", Screen);

        Run("click Next");
        Assert.Contains("text area (disabled): second", Screen);
        Assert.Contains("button: Next (disabled)", Screen);
        Run("click Previous");
        Assert.Contains("text area (disabled): first", Screen);
        Run("click Back");
        // Back from attachments returns to the details view, where the comment can be saved.
        Assert.Contains("button: Save comment", Screen);
    }

    [Fact]
    public void TheScreenshotFillsTheScreenUntilAClick()
    {
        Report("x");
        Run("overview", "click Screenshot");
        Assert.Contains("texture 853x480 in 1280x720", Screen);
        // While the screenshot fills the screen, the overview controls are hidden.
        Assert.DoesNotContain("button: Refresh", Screen);

        Run("click anywhere");
        Assert.Contains("button: Refresh", Screen);
    }
}
