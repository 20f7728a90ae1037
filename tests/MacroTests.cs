/*
 * Each test builds a macro invocation with the MacroHost helpers, expands it with a macro
 * instance, and checks the generated Boo code as text or walks the generated tree. The one static
 * context is handed to every macro instance, including those in the static Mismatches data, so all
 * tests share it. Matching invocations are pinned to exact output, and mismatching ones must fail
 * with the macro's own message. Binary search output is checked by evaluating the if-tree for each
 * index rather than only by its text.
 */
using System;
using System.Linq;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using Boo.Lang.Runtime;
using Xunit;
using static MacroHost;

public class MacroTests
{
    /// <summary>
    /// Shared by every macro built in this class, including the theory data that xUnit reads before
    /// any test runs.
    /// </summary>
    static readonly CompilerContext context = new CompilerContext();
    /// <summary>
    /// An empty argument list, for macros invoked without arguments and for the bad invocations
    /// below.
    /// </summary>
    static readonly Expression[] none = new Expression[0];

    static Expression[] Draw(params string[] names)
    {
        // One call expression per name, in the given order, so the order of names decides which
        // branch each call lands in.
        return names.Select(name => Call("Draw" + name)).ToArray();
    }

    /// <summary>Which body line the generated tree runs for index i, or null for none.</summary>
    static string Run(Statement statement, long i)
    {
        // A statement that is not an if is a leaf, and its text is the body line chosen for i.
        if (!(statement is IfStatement s))
            return statement.ToString();
        // Each condition must have the form `x < N` with an integer literal on the right, or the
        // casts throw; i goes to the true block when i is below N, e.g. i = 5 at `i < 8` takes the
        // true block.
        Block block = i < ((IntegerLiteralExpression)((BinaryExpression)s.Condition).Right).Value ? s.TrueBlock : s.FalseBlock;
        // A null block means a missing else, so no line runs for i; each block present must hold
        // exactly one statement or Single throws.
        return block == null ? null : Run(block.Statements.Single(), i);
    }

    [Fact]
    public void BinarySearchRunsLineKForIndexK()
    {
        // Twelve body lines Link(0) to Link(11), selected by the index expression `i`.
        MacroStatement invocation = Invocation("binary_search_autotile_connection", new[] { Ref("i") },
                                               Enumerable.Range(0, 12).Select(k => Call("Link", Expression.Lift(k))).ToArray());

        // The expansion must yield exactly one statement, the root if.
        Statement tree = (Statement)new Binary_search_autotile_connectionMacro(context).ExpandGenerator(invocation).Single();

        for (int k = 0; k < 12; k++)
            Assert.Equal("Link(" + k + ")", Run(tree, k));
        Assert.Equal("Link(0)", Run(tree, -1));
        // Index 12 is past the last line, so its walk must end at an if with no else.
        Assert.Null(Run(tree, 12));
        // Only the leftmost path is pinned: the range splits at 8, then 4, 2 and 1.
        Assert.StartsWith("if i < 8:\n\tif i < 4:\n\t\tif i < 2:\n\t\t\tif i < 1:\n\t\t\t\tLink(0)\n\t\t\telse:\n\t\t\t\tLink(1)", tree.ToString());
    }

    [Fact]
    public void DescendingFacesDefinesTheFaceMethod()
    {
        string code = Expand(new Descending_facesMacro(context), Invocation("descending_faces", new[] { Ref("left") }));

        Assert.Equal("private def DescendingLeftFaces(autotileset as string) as Generic.IEnumerable[of Generic.KeyValuePair[of int, Tile]]:\n"
                     + "\ttileset = Generic.SortedDictionary[of int, Tile](Autotile.Descending())\n"
                     + "\tfor kv as Generic.KeyValuePair[of int, AutotileCenterSet] in AutotileConfig.config.sets[autotileset].centerSets:\n"
                     + "\t\ttileset[kv.Key] = kv.Value.leftFace\n"
                     + "\treturn tileset", code);
    }

    [Fact]
    public void HorizontalFacesChainDownUpDoubleThenTheRest()
    {
        // The first three body lines go to Down, Up and Double in that order, and the fourth lands
        // in the final else.
        string code = Expand(new Hface_directions_cgxnMacro(context),
                             Invocation("hface_directions_cgxn", new[] { Ref("face") }, Draw("Down", "Up", "Double", "None")));

        Assert.Equal("if face == HorizontalFace.Down:\n\tDrawDown()\nelse:\n"
                     + "\tif face == HorizontalFace.Up:\n\t\tDrawUp()\n\telse:\n"
                     + "\t\tif face == HorizontalFace.Double:\n\t\t\tDrawDouble()\n\t\telse:\n\t\t\tDrawNone()", code);
    }

    [Fact]
    public void VerticalFacesChainLeftRightDoubleThenTheRest()
    {
        string code = Expand(new Vface_directions_lrxnMacro(context),
                             Invocation("vface_directions_lrxn", new[] { Ref("face") }, Draw("Left", "Right", "Double", "None")));

        // Same chain as the horizontal macro, but tested with `is` against VerticalFace members.
        Assert.Equal("if face is VerticalFace.Left:\n\tDrawLeft()\nelse:\n"
                     + "\tif face is VerticalFace.Right:\n\t\tDrawRight()\n\telse:\n"
                     + "\t\tif face is VerticalFace.Double:\n\t\t\tDrawDouble()\n\t\telse:\n\t\t\tDrawNone()", code);
    }

    [Fact]
    public void InlineEnumNumbersItsEntries()
    {
        string code = Expand(new Inline_enumMacro(context),
                             Invocation("inline_enum", new[] { Ref("state") }, Call("Idle"), Call("Walking")));

        // numStates is the entry count, and each entry's value is its zero-based position.
        Assert.Equal("public static final numStates = 2\npublic static final Idle = 0\npublic static final Walking = 1", code);
    }

    [Fact]
    public void ServerReaderAndWriterWrapsTheBlock()
    {
        string code = Expand(new Server_reader_and_writerMacro(context),
                             Invocation("server_reader_and_writer", none, Call(Ref("writer.Write"), Expression.Lift("Open-Bugs"))));

        // The block is placed after the four opening assignments, then reader, writer and client
        // are closed in that order; clientStream is not closed separately.
        Assert.Equal("client = ServerConnection.EditorConnection()\nclientStream = client.GetStream()\n"
                     + "writer = BinaryWriter(clientStream)\nreader = BinaryReader(clientStream)\n"
                     + "writer.Write('Open-Bugs')\nreader.Close()\nwriter.Close()\nclient.Close()", code);
    }

    [Fact]
    public void ServerWriterWrapsTheBlock()
    {
        string code = Expand(new Server_writerMacro(context),
                             Invocation("server_writer", none, Call(Ref("writer.Write"), Expression.Lift("Drop 3"))));

        Assert.Equal("client = ServerConnection.EditorConnection()\nclientStream = client.GetStream()\n"
                     + "writer = BinaryWriter(clientStream)\nwriter.Write('Drop 3')\nwriter.Close()\nclient.Close()", code);
    }

    [Fact]
    public void BuildBuildNameReturnsTheTimeOfExpansion()
    {
        // Captured before expansion so the stamp must fall after it.
        DateTime before = DateTime.Now;
        string code = Expand(new Build_build_nameMacro(context), Invocation("build_build_name", none));

        // The stamp is the text between the first pair of double quotes.
        string stamp = code.Split('"')[1];
        Assert.Equal("static def BuildName() as string:\n\treturn \"" + stamp + "\"", code);
        // The stamp has only minute resolution, so it can read up to 59 seconds earlier than
        // before; the one-minute slack covers that.
        Assert.InRange(DateTime.ParseExact(stamp, "yyyy-MM-dd HH:mm", null), before.AddMinutes(-1), DateTime.Now);
    }

    /// <summary>
    /// Each pair fits its macro badly: a missing argument, a string literal or integer where a
    /// reference is expected, one argument too many, or missing body lines.
    /// </summary>
    public static TheoryData<LexicalInfoPreservingGeneratorMacro, MacroStatement> Mismatches = new TheoryData<LexicalInfoPreservingGeneratorMacro, MacroStatement> {
        { new Binary_search_autotile_connectionMacro(context), Invocation("binary_search_autotile_connection", none) },
        { new Descending_facesMacro(context), Invocation("descending_faces", new[] { Expression.Lift("left") }) },
        { new Hface_directions_cgxnMacro(context), Invocation("hface_directions_cgxn", new[] { Ref("a"), Ref("b") }, Draw("Down", "Up", "Double", "None")) },
        { new Vface_directions_lrxnMacro(context), Invocation("vface_directions_lrxn", new[] { Expression.Lift(1) }, Draw("Left", "Right", "Double", "None")) },
        { new Inline_enumMacro(context), Invocation("inline_enum", none, Call("Idle")) },
        { new Server_reader_and_writerMacro(context), Invocation("server_reader_and_writer", new[] { Ref("client") }) },
        { new Server_writerMacro(context), Invocation("server_writer", new[] { Ref("client") }) },
        { new Build_build_nameMacro(context), Invocation("build_build_name", new[] { Expression.Lift("now") }) },
    };

    [Theory]
    [MemberData(nameof(Mismatches))]
    public void AnInvocationThatDoesNotMatchIsRejectedWithTheMacrosMessage(LexicalInfoPreservingGeneratorMacro macro, MacroStatement invocation)
    {
        // Assert.Throws requires the exact type Exception, not a subclass.
        Exception e = Assert.Throws<Exception>(() => Expand(macro, invocation));

        // The message names the macro twice and then starts quoting the invocation itself.
        Assert.StartsWith("`" + invocation.Name + "` macro invocation argument(s) did not match definition: `" + invocation.Name + "(", e.Message);
    }

    [Fact]
    public void BinarySearchRejectsAnIndexWithSideEffects()
    {
        // The index is a call, not a plain reference.
        MacroStatement invocation = Invocation("binary_search_autotile_connection", new[] { Call("Next") });

        // This is rejected with AssertionFailedException, a different type from the Exception that
        // argument mismatches raise.
        Assert.Throws<AssertionFailedException>(() => Expand(new Binary_search_autotile_connectionMacro(context), invocation));
    }
}
