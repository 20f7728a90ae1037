// Stand-in for the Boo compiler's syntax tree (Boo.Lang.Compiler.Ast): the node types and
// members the macros build. Each node's ToString() prints it as Boo source, statements
// indented under their block.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Boo.Lang.Compiler.Ast
{
    public class LexicalInfo
    {
        public static readonly LexicalInfo Empty = new LexicalInfo();
    }

    public abstract class Node
    {
        public LexicalInfo LexicalInfo = LexicalInfo.Empty;

        protected static string Join<T>(IEnumerable<T> items)
        {
            return string.Join(", ", items.Select(item => item.ToString()));
        }

        protected static string Indent(Node block)
        {
            return string.Join("\n", block.ToString().Split('\n').Select(line => "\t" + line));
        }
    }

    /// <summary>
    /// Boo's own collections set the parent of each node added to them. This one is a plain List,
    /// and its nodes keep no parent link.
    /// </summary>
    public class NodeCollection<T, TSelf> : List<T> where TSelf : NodeCollection<T, TSelf>, new()
    {
        public static TSelf FromArray(params T[] items)
        {
            TSelf collection = new TSelf();
            collection.AddRange(items);
            return collection;
        }
    }

    public class ExpressionCollection : NodeCollection<Expression, ExpressionCollection> { }
    public class StatementCollection : NodeCollection<Statement, StatementCollection> { }
    public class TypeReferenceCollection : NodeCollection<TypeReference, TypeReferenceCollection> { }
    public class DeclarationCollection : NodeCollection<Declaration, DeclarationCollection> { }
    public class SliceCollection : NodeCollection<Slice, SliceCollection> { }

    public class ParameterDeclarationCollection : NodeCollection<ParameterDeclaration, ParameterDeclarationCollection>
    {
        /// <summary>
        /// The clone argument is ignored and the items go in as they are, whereas Boo's FromArray
        /// clones each item when it is true.
        /// </summary>
        public static ParameterDeclarationCollection FromArray(bool clone, params ParameterDeclaration[] items)
        {
            return FromArray(items);
        }
    }

    public static class CodeSerializer
    {
        public static string LiftName(ReferenceExpression name)
        {
            return name.Name;
        }
    }

    // Expressions

    public abstract class Expression : Node
    {
        public static Expression Lift(Expression e) { return e; }

        public static Expression Lift(string s) { return new StringLiteralExpression(LexicalInfo.Empty) { Value = s }; }

        public static Expression Lift(long n) { return new IntegerLiteralExpression(LexicalInfo.Empty) { Value = n }; }
    }

    public class ReferenceExpression : Expression
    {
        public string Name;

        public ReferenceExpression(LexicalInfo info) { LexicalInfo = info; }
        public ReferenceExpression(string name) { Name = name; }

        public override string ToString() { return Name; }
    }

    public class MemberReferenceExpression : ReferenceExpression
    {
        public Expression Target;

        public MemberReferenceExpression(LexicalInfo info) : base(info) { }
        public MemberReferenceExpression(Expression target, string name) : base(name) { Target = target; }

        public override string ToString() { return Target + "." + Name; }
    }

    public class GenericReferenceExpression : Expression
    {
        public Expression Target;
        public TypeReferenceCollection GenericArguments = new TypeReferenceCollection();

        public GenericReferenceExpression(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Target + "[of " + Join(GenericArguments) + "]"; }
    }

    public class MethodInvocationExpression : Expression
    {
        public Expression Target;
        public ExpressionCollection Arguments = new ExpressionCollection();

        public MethodInvocationExpression(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Target + "(" + Join(Arguments) + ")"; }
    }

    /// <summary>
    /// Boo's enum starts with None and has many more operators. Here there are only four, and their
    /// order must match the operators table in BinaryExpression, which is indexed by the enum's
    /// value.
    /// </summary>
    public enum BinaryOperatorType
    {
        Assign,
        LessThan,
        Equality,
        ReferenceEquality
    }

    public class BinaryExpression : Expression
    {
        static readonly string[] operators = { "=", "<", "==", "is" };

        public BinaryOperatorType Operator;
        public Expression Left;
        public Expression Right;

        public BinaryExpression(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Left + " " + operators[(int)Operator] + " " + Right; }
    }

    public class IntegerLiteralExpression : Expression
    {
        public long Value;
        public bool IsLong;

        public IntegerLiteralExpression(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Value.ToString(); }
    }

    public class StringLiteralExpression : Expression
    {
        public string Value;

        public StringLiteralExpression(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return "'" + Value.Replace("\\", "\\\\").Replace("'", "\\'") + "'"; }
    }

    /// <summary>"...$(e)...": string literals are written in place, other expressions as $(e).</summary>
    public class ExpressionInterpolationExpression : Expression
    {
        public ExpressionCollection Expressions = new ExpressionCollection();

        public ExpressionInterpolationExpression(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString()
        {
            return "\"" + string.Concat(Expressions.Select(e =>
                e is StringLiteralExpression literal ? literal.Value.Replace("\"", "\\\"") : "$(" + e + ")")) + "\"";
        }
    }

    public class Slice : Node
    {
        public Expression Begin;

        public Slice(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Begin.ToString(); }
    }

    public class SlicingExpression : Expression
    {
        public Expression Target;
        public SliceCollection Indices = new SliceCollection();

        public SlicingExpression(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Target + "[" + Join(Indices) + "]"; }
    }

    // Types and declarations

    public abstract class TypeReference : Node
    {
        public bool IsPointer;
    }

    public class SimpleTypeReference : TypeReference
    {
        public string Name;

        public SimpleTypeReference(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Name; }
    }

    public class GenericTypeReference : SimpleTypeReference
    {
        public TypeReferenceCollection GenericArguments = new TypeReferenceCollection();

        public GenericTypeReference(LexicalInfo info) : base(info) { }

        public override string ToString() { return Name + "[of " + Join(GenericArguments) + "]"; }
    }

    public class Declaration : Node
    {
        public string Name;
        public TypeReference Type;

        public Declaration(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Name + " as " + Type; }
    }

    public class ParameterDeclaration : Declaration
    {
        public ParameterDeclaration(LexicalInfo info) : base(info) { }
    }

    // Statements

    public abstract class Statement : Node
    {
        public static Statement Lift(Statement s) { return s; }

        public static Statement Lift(Expression e) { return new ExpressionStatement(LexicalInfo.Empty) { Expression = e }; }
    }

    public class ExpressionStatement : Statement
    {
        public Expression Expression;

        public ExpressionStatement(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return Expression.ToString(); }
    }

    /// <summary>A block prints its statements one a line, at its own depth.</summary>
    public class Block : Statement
    {
        public StatementCollection Statements = new StatementCollection();

        public Block(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return string.Join("\n", Statements.Select(s => s.ToString())); }
    }

    public class MacroStatement : Statement
    {
        public string Name;
        public ExpressionCollection Arguments = new ExpressionCollection();
        public Block Body = new Block(LexicalInfo.Empty);

        public MacroStatement(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString()
        {
            string head = Arguments.Count == 0 ? Name : Name + " " + Join(Arguments);
            return Body.Statements.Count == 0 ? head : head + ":\n" + Indent(Body);
        }
    }

    public class IfStatement : Statement
    {
        public Expression Condition;
        public Block TrueBlock;
        public Block FalseBlock;

        public IfStatement(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString()
        {
            string text = "if " + Condition + ":\n" + Indent(TrueBlock);
            return FalseBlock == null ? text : text + "\nelse:\n" + Indent(FalseBlock);
        }
    }

    public class ForStatement : Statement
    {
        public DeclarationCollection Declarations = new DeclarationCollection();
        public Expression Iterator;
        public Block Block;

        public ForStatement(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return "for " + Join(Declarations) + " in " + Iterator + ":\n" + Indent(Block); }
    }

    public class ReturnStatement : Statement
    {
        public Expression Expression;

        public ReturnStatement(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString() { return "return " + Expression; }
    }

    // Type members

    [Flags]
    public enum TypeMemberModifiers
    {
        /// <summary>
        /// Boo's enum also has modifiers such as Protected, Internal, Virtual and Abstract, and
        /// this stub keeps only four of them.
        /// </summary>
        None = 0,
        Private = 1,
        Public = 2,
        Static = 4,
        Final = 8
    }

    public abstract class TypeMember : Node
    {
        public TypeMemberModifiers Modifiers;
        public string Name;

        protected string ModifierText()
        {
            return string.Concat(Enum.GetValues(typeof(TypeMemberModifiers)).Cast<TypeMemberModifiers>()
                .Where(m => m != TypeMemberModifiers.None && Modifiers.HasFlag(m))
                .Select(m => m.ToString().ToLowerInvariant() + " "));
        }
    }

    public class Field : TypeMember
    {
        public Expression Initializer;
        public bool IsVolatile;

        public Field(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString()
        {
            return ModifierText() + Name + " = " + Initializer;
        }
    }

    public class Method : TypeMember
    {
        public ParameterDeclarationCollection Parameters = new ParameterDeclarationCollection();
        public TypeReference ReturnType;
        public Block Body;

        public Method(LexicalInfo info) { LexicalInfo = info; }

        public override string ToString()
        {
            return ModifierText() + "def " + Name + "(" + Join(Parameters) + ") as " + ReturnType + ":\n" + Indent(Body);
        }
    }
}
