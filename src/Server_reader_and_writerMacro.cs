/*
 * Defines a Boo compiler macro, `server_reader_and_writer()`, which takes no arguments and wraps
 * its own body in a connection scope. Before the body it emits assignments that open a connection
 * through ServerConnection.EditorConnection, take that connection's stream, and wrap the one
 * stream in both a BinaryWriter and a BinaryReader. These are bound to the names client,
 * clientStream, writer and reader, so code in the body can use them. Three Close calls follow the
 * body.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using Boo.Lang.Compiler.Ast;
using YamlDotNet.RepresentationModel;

[System.Serializable]
public sealed class Server_reader_and_writerMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro {

	/// <summary>
	/// Set on each ExpandGeneratorImpl call and read there only for the argument check.
	/// </summary>
	private Boo.Lang.Compiler.Ast.MacroStatement __macro;

	public Server_reader_and_writerMacro() {
	}

	public Server_reader_and_writerMacro(Boo.Lang.Compiler.CompilerContext context) : base(context) {
		if (context is null) throw new ArgumentNullException("context");
	}

	/// <summary>
	/// Nodes are yielded in the order they run, and each assignment needs the name bound by the one
	/// before it. Any argument count other than zero throws before anything is yielded.
	/// </summary>
	protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement server_reader_and_writer) {
		if (server_reader_and_writer is null) throw new ArgumentNullException("server_reader_and_writer");

		__macro = server_reader_and_writer;
		if (__macro.Arguments.Count != 0) {
			throw new System.Exception("`server_reader_and_writer` macro invocation argument(s) did not match definition: `server_reader_and_writer()`");
		}

		// client = ServerConnection.EditorConnection()
		MemberReferenceExpression editorConnection = new MemberReferenceExpression(LexicalInfo.Empty);
		editorConnection.Name = "EditorConnection";
		editorConnection.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "ServerConnection" };
		MethodInvocationExpression editorConnectionCall = new MethodInvocationExpression(LexicalInfo.Empty);
		editorConnectionCall.Target = editorConnection;
		BinaryExpression clientAssign = new BinaryExpression(LexicalInfo.Empty);
		clientAssign.Operator = BinaryOperatorType.Assign;
		clientAssign.Left = new ReferenceExpression(LexicalInfo.Empty) { Name = "client" };
		clientAssign.Right = editorConnectionCall;
		yield return clientAssign;

		// clientStream = client.GetStream()
		MemberReferenceExpression getStream = new MemberReferenceExpression(LexicalInfo.Empty);
		getStream.Name = "GetStream";
		getStream.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "client" };
		MethodInvocationExpression getStreamCall = new MethodInvocationExpression(LexicalInfo.Empty);
		getStreamCall.Target = getStream;
		BinaryExpression streamAssign = new BinaryExpression(LexicalInfo.Empty);
		streamAssign.Operator = BinaryOperatorType.Assign;
		streamAssign.Left = new ReferenceExpression(LexicalInfo.Empty) { Name = "clientStream" };
		streamAssign.Right = getStreamCall;
		yield return streamAssign;

		// writer = BinaryWriter(clientStream)
		MethodInvocationExpression writerCall = new MethodInvocationExpression(LexicalInfo.Empty);
		writerCall.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "BinaryWriter" };
		writerCall.Arguments = ExpressionCollection.FromArray(new Expression[] { new ReferenceExpression(LexicalInfo.Empty) { Name = "clientStream" } });
		BinaryExpression writerAssign = new BinaryExpression(LexicalInfo.Empty);
		writerAssign.Operator = BinaryOperatorType.Assign;
		writerAssign.Left = new ReferenceExpression(LexicalInfo.Empty) { Name = "writer" };
		writerAssign.Right = writerCall;
		yield return writerAssign;

		// reader = BinaryReader(clientStream)
		MethodInvocationExpression readerCall = new MethodInvocationExpression(LexicalInfo.Empty);
		readerCall.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = "BinaryReader" };
		// The reader and the writer share the same clientStream, so both directions use the single
		// connection.
		readerCall.Arguments = ExpressionCollection.FromArray(new Expression[] { new ReferenceExpression(LexicalInfo.Empty) { Name = "clientStream" } });
		BinaryExpression readerAssign = new BinaryExpression(LexicalInfo.Empty);
		readerAssign.Operator = BinaryOperatorType.Assign;
		readerAssign.Left = new ReferenceExpression(LexicalInfo.Empty) { Name = "reader" };
		readerAssign.Right = readerCall;
		yield return readerAssign;

		// Splices the invocation's body in as one statement, placed after all four names are
		// assigned.
		yield return Statement.Lift(server_reader_and_writer.Body);

		// Closes reader, then writer, then client, as plain calls placed after the body.
		yield return CloseCall("reader");
		yield return CloseCall("writer");
		yield return CloseCall("client");
	}

	/// <summary>
	/// Builds an argument-free call of the form targetName.Close(); the name is resolved where the
	/// expanded code lands.
	/// </summary>
	private static MethodInvocationExpression CloseCall(string targetName) {
		MemberReferenceExpression close = new MemberReferenceExpression(LexicalInfo.Empty);
		close.Name = "Close";
		close.Target = new ReferenceExpression(LexicalInfo.Empty) { Name = targetName };
		MethodInvocationExpression closeCall = new MethodInvocationExpression(LexicalInfo.Empty);
		closeCall.Target = close;
		return closeCall;
	}

	/// <summary>
	/// The non-generator expansion path always throws NotSupportedException, so this macro produces
	/// code only through ExpandGeneratorImpl.
	/// </summary>
	protected override Statement ExpandImpl(MacroStatement server_reader_and_writer) {
		throw new System.NotSupportedException("Boo installed version is older than the new macro syntax 'server_reader_and_writer' is using. Read BOO-1077 for more info.");
	}
}
