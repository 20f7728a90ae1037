// The Boo compiler host's part: what the compiler does with each macro. It builds the
// invocation the parser would make from Boo source, expands it through the macro and prints
// the generated code; then it expands an invocation that does not match the macro's definition
// and prints the macro's error.
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;

public static class MacroHost
{
    public static void Main()
    {
        CompilerContext context = new CompilerContext();
        // The hface mismatch reuses face as both of its arguments, against the single face of its
        // matching invocation.
        Expression i = Ref("i"), face = Ref("face");

        // The body holds twelve calls Link(0) to Link(11), since Range(0, 12) runs k from 0 to 11;
        // the mismatch has no argument and no body.
        Show(new Binary_search_autotile_connectionMacro(context),
             Invocation("binary_search_autotile_connection", new[] { i },
                        Enumerable.Range(0, 12).Select(k => Call("Link", Expression.Lift(k))).ToArray()),
             Invocation("binary_search_autotile_connection", new Expression[0]));
        Show(new Descending_facesMacro(context),
             Invocation("descending_faces", new[] { Ref("left") }),
             Invocation("descending_faces", new[] { Expression.Lift("left") }));
        Show(new Hface_directions_cgxnMacro(context),
             Invocation("hface_directions_cgxn", new[] { face }, Call("DrawDown"), Call("DrawUp"), Call("DrawDouble"), Call("DrawNone")),
             Invocation("hface_directions_cgxn", new[] { face, face }, Call("DrawDown"), Call("DrawUp"), Call("DrawDouble"), Call("DrawNone")));
        Show(new Vface_directions_lrxnMacro(context),
             Invocation("vface_directions_lrxn", new[] { face }, Call("DrawLeft"), Call("DrawRight"), Call("DrawDouble"), Call("DrawNone")),
             Invocation("vface_directions_lrxn", new[] { Expression.Lift(1) }, Call("DrawLeft"), Call("DrawRight"), Call("DrawDouble"), Call("DrawNone")));
        Show(new Inline_enumMacro(context),
             Invocation("inline_enum", new[] { Ref("state") }, Call("Idle"), Call("Walking")),
             Invocation("inline_enum", new Expression[0], Call("Idle"), Call("Walking")));
        // Ref splits "writer.Write" at the dot, so the body calls the Write member of writer
        // rather than one name that contains a dot.
        Show(new Server_reader_and_writerMacro(context),
             Invocation("server_reader_and_writer", new Expression[0],
                        Call(Ref("writer.Write"), Expression.Lift("Open-Bugs")), Call(Ref("reader.ReadString"))),
             Invocation("server_reader_and_writer", new[] { Ref("client") }));
        Show(new Server_writerMacro(context),
             Invocation("server_writer", new Expression[0], Call(Ref("writer.Write"), Expression.Lift("Drop 3"))),
             Invocation("server_writer", new[] { Ref("client") }));
        Show(new Build_build_nameMacro(context),
             Invocation("build_build_name", new Expression[0]),
             Invocation("build_build_name", new[] { Expression.Lift("now") }));
    }

    static void Show(LexicalInfoPreservingGeneratorMacro macro, MacroStatement invocation, MacroStatement mismatch)
    {
        // Replacing each newline with a newline and "# " marks every line of a multi-line
        // invocation, not just its first, so it stays apart from the expansion printed next.
        Console.WriteLine("# " + invocation.ToString().Replace("\n", "\n# "));
        Console.WriteLine(Expand(macro, invocation));
        Console.WriteLine("# " + mismatch.ToString().Replace("\n", "\n# "));
        // Only the mismatch is guarded, so an exception from expanding the matching invocation
        // ends Main instead of being printed as an error.
        try
        {
            // The result is thrown away: only whether expanding throws matters. Expand enumerates
            // every node, so an error raised while the nodes are being generated still surfaces
            // inside this try.
            Expand(macro, mismatch);
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
        Console.WriteLine();
    }

    /// <summary>The generated code, a node a line: what the compiler puts in the macro's place.</summary>
    public static string Expand(LexicalInfoPreservingGeneratorMacro macro, MacroStatement invocation)
    {
        // string.Join walks the whole sequence from ExpandGenerator, so every node is generated
        // here; an empty expansion gives an empty string.
        return string.Join("\n", macro.ExpandGenerator(invocation).Select(node => node.ToString()));
    }

    /// <summary>"name arguments:" with the body's lines, as the parser builds it.</summary>
    public static MacroStatement Invocation(string name, Expression[] arguments, params Expression[] body)
    {
        // LexicalInfo.Empty gives the statement no source position, because it is built rather
        // than parsed from a file.
        MacroStatement macro = new MacroStatement(LexicalInfo.Empty) { Name = name };
        macro.Arguments.AddRange(arguments);
        // Statement.Lift wraps each expression as a statement, so the body holds one statement for
        // each expression, in the given order.
        macro.Body.Statements.AddRange(body.Select(e => Statement.Lift(e)));
        return macro;
    }

    /// <summary>A name, or a dotted member reference such as writer.Write.</summary>
    public static Expression Ref(string dotted)
    {
        // For "writer.Write" this gives MemberReferenceExpression(ReferenceExpression("writer"),
        // "Write"). Each further part wraps the previous one, and a name with no dot stays a plain
        // ReferenceExpression.
        string[] names = dotted.Split('.');
        Expression e = new ReferenceExpression(names[0]);
        foreach (string name in names.Skip(1))
            e = new MemberReferenceExpression(e, name);
        return e;
    }

    public static Expression Call(string name, params Expression[] arguments)
    {
        // The name goes through Ref, so a dotted name becomes a member target.
        return Call(Ref(name), arguments);
    }

    public static Expression Call(Expression target, params Expression[] arguments)
    {
        MethodInvocationExpression call = new MethodInvocationExpression(LexicalInfo.Empty) { Target = target };
        // The arguments keep their order, and a call with none gets an empty argument list.
        call.Arguments.AddRange(arguments);
        return call;
    }
}
