/*
 * Expands a macro that runs one of its first twelve body statements, chosen by an index, through a
 * balanced tree of less-than tests. ExpandGeneratorImpl checks the single argument and nests
 * Branch and Choose calls. Branch builds one if-statement with LessThan and BlockOf, and Choose
 * places two adjacent body statements under one final test.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using Boo.Lang.Runtime;

[Serializable]
public sealed class Binary_search_autotile_connectionMacro : LexicalInfoPreservingGeneratorMacro
{
    private MacroStatement __macro;

    public Binary_search_autotile_connectionMacro()
    {
    }

    public Binary_search_autotile_connectionMacro(CompilerContext context) : base(context)
    {
        if (context == null)
            throw new ArgumentNullException("context");
    }

    protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement binary_search_autotile_connection)
    {
        if (binary_search_autotile_connection == null)
            throw new ArgumentNullException("binary_search_autotile_connection");
        __macro = binary_search_autotile_connection;
        MacroStatement macro = binary_search_autotile_connection;
        if (macro.Name != "binary_search_autotile_connection" || macro.Arguments.Count != 1 || !(macro.Arguments[0] is Expression))
            throw new System.Exception("`binary_search_autotile_connection` macro invocation argument(s) did not match definition: `binary_search_autotile_connection((index as Boo.Lang.Compiler.Ast.Expression))`");

        Expression index = macro.Arguments[0];
        // The index is copied into every comparison, so one selection evaluates it up to four
        // times; a name or integer literal makes those repeated evaluations side-effect free.
        if (!(index is ReferenceExpression) && !(index is IntegerLiteralExpression))
            throw new AssertionFailedException("(index isa ReferenceExpression) or (index isa IntegerLiteralExpression)");

        StatementCollection statements = macro.Body.Statements;

        // Index 0 to 11 runs the statement at that position. For example, 5 is below 8, not below
        // 4, below 6 and not below 5, so statements[5] runs. An index of 12 or more runs nothing,
        // and a negative index runs statements[0]. The body needs at least twelve statements.
        IfStatement tree = Branch(index, 8,
            Branch(index, 4,
                Branch(index, 2,
                    Choose(index, 1, statements, 0),
                    Choose(index, 3, statements, 2)),
                Branch(index, 6,
                    Choose(index, 5, statements, 4),
                    Choose(index, 7, statements, 6))),
            Branch(index, 12,
                Branch(index, 10,
                    Choose(index, 9, statements, 8),
                    Choose(index, 11, statements, 10)),
                null));

        yield return tree;
    }

    /// <summary>
    /// Only the generator path is supported, so this one always throws.
    /// </summary>
    protected override Statement ExpandImpl(MacroStatement binary_search_autotile_connection)
    {
        throw new NotImplementedException("Boo installed version is older than the new macro syntax 'binary_search_autotile_connection' is using. Read BOO-1077 for more info.");
    }

    /// <summary>
    /// Callers pass bound = first + 1, so index first picks statements[first] and index first + 1
    /// picks statements[first + 1].
    /// </summary>
    private static IfStatement Choose(Expression index, long bound, StatementCollection statements, int first)
    {
        return Branch(index, bound,
            Statement.Lift(statements[first]),
            Statement.Lift(statements[first + 1]));
    }

    private static IfStatement Branch(Expression index, long bound, Statement whenLess, Statement otherwise)
    {
        IfStatement ifStatement = new IfStatement(LexicalInfo.Empty);
        ifStatement.Condition = LessThan(index, bound);
        ifStatement.TrueBlock = BlockOf(whenLess);
        // With no else block, indexes of 12 or more fall through the tree without running
        // anything.
        if (otherwise != null)
            ifStatement.FalseBlock = BlockOf(otherwise);
        return ifStatement;
    }

    private static Expression LessThan(Expression index, long bound)
    {
        BinaryExpression condition = new BinaryExpression(LexicalInfo.Empty);
        condition.Operator = BinaryOperatorType.LessThan;
        condition.Left = Expression.Lift(index);
        IntegerLiteralExpression literal = new IntegerLiteralExpression(LexicalInfo.Empty);
        literal.Value = bound;
        // The bound is emitted as a plain integer literal, not a long one.
        literal.IsLong = false;
        condition.Right = literal;
        return condition;
    }

    private static Block BlockOf(Statement statement)
    {
        Block block = new Block(LexicalInfo.Empty);
        block.Statements = StatementCollection.FromArray(new Statement[] { Statement.Lift(statement) });
        return block;
    }
}
