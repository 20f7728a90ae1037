/*
 * Expands a `server_writer()` block in Boo source into statements that open an editor connection
 * through `ServerConnection.EditorConnection()`, take its stream and wrap it in a `BinaryWriter`.
 * The block's own body then runs, followed by `writer.Close()` and `client.Close()`. Each
 * statement is yielded in order, and each setup assignment reads the name bound by the one before
 * it.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;

[Serializable]
public sealed class Server_writerMacro : LexicalInfoPreservingGeneratorMacro {
    /// <summary>
    /// Holds the invocation being expanded; each expansion overwrites it.
    /// </summary>
    private MacroStatement __macro;

    public Server_writerMacro() {
    }

    public Server_writerMacro(CompilerContext context) : base(context) {
        if (context == null) throw new ArgumentNullException("context");
    }

    /// <summary>
    /// Because this is an iterator, the null and argument checks run only when the caller first
    /// advances the sequence, not when the method is called.
    /// </summary>
    protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement server_writer) {
        if (server_writer == null) throw new ArgumentNullException("server_writer");
        __macro = server_writer;
        // Any argument at all is rejected, since the definition takes none; `server_writer(x)`
        // throws here.
        if (__macro.Arguments.Count != 0) {
            throw new Exception("`server_writer` macro invocation argument(s) did not match definition: `server_writer()`");
        }

        // client = ServerConnection.EditorConnection()
        BinaryExpression assignClient = new BinaryExpression(LexicalInfo.Empty);
        assignClient.Operator = BinaryOperatorType.Assign;
        // These names are bare references resolved where the macro is used, so the body can read
        // or reassign `client`, `clientStream` and `writer` as ordinary variables.
        assignClient.Left = new ReferenceExpression(LexicalInfo.Empty) { Name = "client" };
        MemberReferenceExpression editorConnection = new MemberReferenceExpression(LexicalInfo.Empty);
        editorConnection.Name = "EditorConnection";
        editorConnection.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "ServerConnection" };
        MethodInvocationExpression connect = new MethodInvocationExpression(LexicalInfo.Empty);
        connect.Target = editorConnection;
        assignClient.Right = connect;
        yield return assignClient;

        // clientStream = client.GetStream()
        BinaryExpression assignStream = new BinaryExpression(LexicalInfo.Empty);
        assignStream.Operator = BinaryOperatorType.Assign;
        assignStream.Left = new ReferenceExpression(LexicalInfo.Empty) { Name = "clientStream" };
        MemberReferenceExpression getStream = new MemberReferenceExpression(LexicalInfo.Empty);
        getStream.Name = "GetStream";
        getStream.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "client" };
        MethodInvocationExpression getStreamCall = new MethodInvocationExpression(LexicalInfo.Empty);
        getStreamCall.Target = getStream;
        assignStream.Right = getStreamCall;
        yield return assignStream;

        // writer = BinaryWriter(clientStream)
        BinaryExpression assignWriter = new BinaryExpression(LexicalInfo.Empty);
        assignWriter.Operator = BinaryOperatorType.Assign;
        assignWriter.Left = new ReferenceExpression(LexicalInfo.Empty) { Name = "writer" };
        MethodInvocationExpression newWriter = new MethodInvocationExpression(LexicalInfo.Empty);
        newWriter.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "BinaryWriter" };
        // The writer's only constructor argument is a reference to `clientStream`, so it writes to
        // the stream bound by the previous assignment.
        newWriter.Arguments = ExpressionCollection.FromArray(new Expression[] {
            new ReferenceExpression(LexicalInfo.Empty) { Name = "clientStream" }
        });
        assignWriter.Right = newWriter;
        yield return assignWriter;

        // Lifting the body places the user's statements after all three assignments and before
        // both closes, so they run while the writer is open.
        yield return Statement.Lift(server_writer.Body);

        // writer.Close()
        MemberReferenceExpression writerClose = new MemberReferenceExpression(LexicalInfo.Empty);
        writerClose.Name = "Close";
        writerClose.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "writer" };
        MethodInvocationExpression closeWriter = new MethodInvocationExpression(LexicalInfo.Empty);
        closeWriter.Target = writerClose;
        yield return closeWriter;

        // client.Close()
        MemberReferenceExpression clientClose = new MemberReferenceExpression(LexicalInfo.Empty);
        clientClose.Name = "Close";
        clientClose.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "client" };
        MethodInvocationExpression closeClient = new MethodInvocationExpression(LexicalInfo.Empty);
        closeClient.Target = clientClose;
        yield return closeClient;
    }

    /// <summary>
    /// Only the generator path produces code; calling this path always throws.
    /// </summary>
    protected override Statement ExpandImpl(MacroStatement server_writer) {
        throw new NotImplementedException("Boo installed version is older than the new macro syntax 'server_writer' is using. Read BOO-1077 for more info.");
    }
}
