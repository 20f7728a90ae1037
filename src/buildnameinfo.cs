/*
 * Supplies a build name string in two ways. BuildtimeInfo returns a fixed value. The Boo macro
 * `build_build_name()` takes no arguments and generates a static BuildName method that returns the
 * local time at which the compiler expanded it. The clock is read once per expansion, so each
 * build records its compile time, not the time the program runs.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using System.Collections.Generic;

[System.Serializable]
public class BuildtimeInfo
{
    public BuildtimeInfo()
    {
    }

    /// <summary>
    /// Returns a constant in the same "yyyy-MM-dd HH:mm" layout the macro produces, so its value
    /// stays the same from build to build.
    /// </summary>
    public static string BuildName()  => "2014-09-29 19:22";
}

[System.Serializable]
public sealed class Build_build_nameMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro {

	private Boo.Lang.Compiler.Ast.MacroStatement __macro;

	public Build_build_nameMacro() {
	}

	public Build_build_nameMacro(Boo.Lang.Compiler.CompilerContext context) : base(context) {
		if (context is null) throw new ArgumentNullException("context");
	}

	protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement build_build_name) {
		if (build_build_name is null) throw new ArgumentNullException("build_build_name");

		__macro = build_build_name;
		if (__macro.Arguments.Count != 0) {
			throw new System.Exception("`build_build_name` macro invocation argument(s) did not match definition: `build_build_name()`");
		}

		System.DateTime now = System.DateTime.Now;
		// DateTime.Now gives the compiling machine's local time. The format yields a four-digit
		// year, then two-digit month, day, 24-hour hour and minute: 16 characters in all.
		string stamp = now.ToString("yyyy-MM-dd HH:mm");

		// static def BuildName() as string: return "$(stamp)"
		SimpleTypeReference returnType = new SimpleTypeReference(LexicalInfo.Empty);
		returnType.IsPointer = false;
		returnType.Name = "string";

		StringLiteralExpression prefix = new StringLiteralExpression(LexicalInfo.Empty);
		prefix.Value = string.Empty;
		StringLiteralExpression suffix = new StringLiteralExpression(LexicalInfo.Empty);
		suffix.Value = string.Empty;

		ExpressionInterpolationExpression interpolation = new ExpressionInterpolationExpression(LexicalInfo.Empty);
		// Expression.Lift turns the stamp into a literal, placed between two string literals
		// inside an interpolation, so the generated method returns the stamp as text.
		interpolation.Expressions = ExpressionCollection.FromArray(new Expression[] { prefix, Expression.Lift(stamp), suffix });

		ReturnStatement returnStatement = new ReturnStatement(LexicalInfo.Empty);
		returnStatement.Expression = interpolation;

		Block body = new Block(LexicalInfo.Empty);
		body.Statements = StatementCollection.FromArray(new Statement[] { Statement.Lift(returnStatement) });

		// The result is yielded as a type member, a static method named BuildName that returns a
		// string, not as a statement.
		Method method = new Method(LexicalInfo.Empty);
		method.Modifiers = TypeMemberModifiers.Static;
		method.Name = "BuildName";
		method.ReturnType = returnType;
		method.Body = body;
		yield return method;
	}

	protected override Statement ExpandImpl(MacroStatement build_build_name) {
		throw new System.NotSupportedException("Boo installed version is older than the new macro syntax 'build_build_name' is using. Read BOO-1077 for more info.");
	}
}
