/// <summary>
/// Expands an `inline_enum` macro block into public static final fields. ExpandGeneratorImpl checks
/// the invocation, yields a count field holding the number of body statements, then yields one
/// field per body statement whose value is that statement's zero-based position. ExpandImpl is the
/// non-generator entry point and always throws.
/// </summary>
[System.Serializable()]
public sealed class Inline_enumMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
	
	private Boo.Lang.Compiler.Ast.MacroStatement __macro;
	
	
	public Inline_enumMacro()
	{
	}
	
	public Inline_enumMacro(Boo.Lang.Compiler.CompilerContext context) : 
			base(context)
	{
		if ((context == null))
		{
			throw new System.ArgumentNullException("context");
		}
	}
	
	
	
	protected override System.Collections.Generic.IEnumerable<Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(Boo.Lang.Compiler.Ast.MacroStatement inline_enum)
	{
		if ((inline_enum == null))
		{
			throw new System.ArgumentNullException("inline_enum");
		}
		this.__macro = inline_enum;
		Boo.Lang.Compiler.Ast.MacroStatement macro = inline_enum;
		// The invocation must be named inline_enum and have exactly one bare name argument;
		// anything else throws a plain Exception that quotes the expected signature.
		if (!((macro.Name == "inline_enum") 
					&& ((1 == macro.Arguments.Count) 
					&& (macro.Arguments[0] is Boo.Lang.Compiler.Ast.ReferenceExpression))))
		{
			throw new System.Exception("`inline_enum` macro invocation argument(s) did not match definition: `inline_enum((enumName" +
					" as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
		}
		
		Boo.Lang.Compiler.Ast.ReferenceExpression enumName = ((Boo.Lang.Compiler.Ast.ReferenceExpression)(macro.Arguments[0]));
		// Builds the count field's name by capitalizing the first letter of the enum name and
		// wrapping it, so an enum name of color gives numColors.
		Boo.Lang.Compiler.Ast.ReferenceExpression countName = new Boo.Lang.Compiler.Ast.ReferenceExpression(((("num" + Boo.Lang.Runtime.RuntimeServices.Mid(enumName.Name, 0, 1).ToUpper())
					+ enumName.Name.Substring(1)) + "s"));
		Boo.Lang.Compiler.Ast.Field countField = new Boo.Lang.Compiler.Ast.Field(Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
		countField.Modifiers = Boo.Lang.Compiler.Ast.TypeMemberModifiers.Public | Boo.Lang.Compiler.Ast.TypeMemberModifiers.Static | Boo.Lang.Compiler.Ast.TypeMemberModifiers.Final;
		// The count is the number of body statements, so a block of three members gives numColors
		// = 3.
		countField.Initializer = Boo.Lang.Compiler.Ast.Expression.Lift(inline_enum.Body.Statements.Count);
		countField.IsVolatile = false;
		countField.Name = Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(countName);
		yield return countField;
		
		// enumerate pairs each statement with its position counted from 0, and that position
		// becomes the member field's value.
		foreach (object[] pair in ((System.Collections.Generic.IEnumerable<object[]>)(Boo.Lang.Builtins.enumerate(inline_enum.Body.Statements))))
		{
			long index = Boo.Lang.Runtime.RuntimeServices.UnboxInt64(pair[0]);
			object item = pair[1];
			Boo.Lang.Compiler.Ast.ExpressionStatement statement = item as Boo.Lang.Compiler.Ast.ExpressionStatement;
			// The member name is the statement's expression text with its last two characters
			// trimmed.
			Boo.Lang.Compiler.Ast.ReferenceExpression memberName = new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Runtime.RuntimeServices.Mid(statement.Expression.ToString(), 0, -2));
			Boo.Lang.Compiler.Ast.Field memberField = new Boo.Lang.Compiler.Ast.Field(Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
			memberField.Modifiers = Boo.Lang.Compiler.Ast.TypeMemberModifiers.Public | Boo.Lang.Compiler.Ast.TypeMemberModifiers.Static | Boo.Lang.Compiler.Ast.TypeMemberModifiers.Final;
			memberField.Initializer = Boo.Lang.Compiler.Ast.Expression.Lift(index);
			memberField.IsVolatile = false;
			memberField.Name = Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(memberName);
			yield return memberField;
		}
	}
	
	
	protected override Boo.Lang.Compiler.Ast.Statement ExpandImpl(Boo.Lang.Compiler.Ast.MacroStatement inline_enum)
	{
		throw new System.NotImplementedException("Boo installed version is older than the new macro syntax 'inline_enum' is using. Read BOO-1077 for more info.");
	}
}
