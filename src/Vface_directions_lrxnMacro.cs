/*
 * Expands a vface_directions_lrxn macro invocation into one nested if/else chain. The chain
 * compares the invocation's single reference argument with VerticalFace.Left, VerticalFace.Right
 * and VerticalFace.Double by reference equality, and runs the first, second, third or fourth
 * statement of the macro body. The macro class hands expansion to NodeGenerator, and each
 * enumerator it creates checks the invocation on its first MoveNext. That enumerator then builds
 * the whole tree in a single expression and yields it as the only node. As it builds, the
 * enumerator keeps every new node in its own fields and writes the invocation to the macro's
 * __macro field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;




/// <summary>
/// Expansion is lazy: ExpandGeneratorImpl only wraps the statement, so the checks on the invocation
/// run only when the result is enumerated.
/// </summary>
[System.Serializable]
public sealed class Vface_directions_lrxnMacro : LexicalInfoPreservingGeneratorMacro
{

    /// <summary>
    /// Set by each enumerator's first MoveNext, so it holds the invocation most recently expanded
    /// through this instance.
    /// </summary>
    private MacroStatement __macro;

    public Vface_directions_lrxnMacro() {
    }
    /// <summary>
    /// The base constructor runs before this body, so a null context reaches the base constructor
    /// before the null check throws.
    /// </summary>
    public Vface_directions_lrxnMacro(Boo.Lang.Compiler.CompilerContext context) : base(context) {
        if (null == context) { throw new ArgumentNullException("context"); }
    }
    /// <summary>
    /// Returns at once without looking at the statement, so a null or malformed invocation fails
    /// only when the compiler enumerates the generator.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Node> ExpandGeneratorImpl (Boo.Lang.Compiler.Ast.MacroStatement vface_directions_lrxn)
    {
        return new NodeGenerator(vface_directions_lrxn, this);
    }
    /// <summary>
    /// Always throws, so this macro can expand only through ExpandGeneratorImpl.
    /// </summary>
    protected override Boo.Lang.Compiler.Ast.Statement ExpandImpl (Boo.Lang.Compiler.Ast.MacroStatement vface_directions_lrxn) { throw new System.NotImplementedException ("Boo installed version is older than the new macro syntax 'vface_directions_lrxn' is using. Read BOO-1077 for more info."); }

    [System.Serializable]
    internal sealed class NodeGenerator : Boo.Lang.GenericGenerator<Node>
    {

        internal MacroStatement macro;

        internal Vface_directions_lrxnMacro self;

        /// <summary>
        /// Only stores the invocation and its owning macro; no work happens until GetEnumerator.
        /// </summary>
        public NodeGenerator(MacroStatement vface_directions_lrxn, Vface_directions_lrxnMacro self_)
        {
            macro = vface_directions_lrxn;
            self = self_;
        }

        /// <summary>
        /// Each call starts a fresh enumerator, so enumerating twice builds two separate trees from
        /// the same body statements.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<Node> GetEnumerator()
        {
            return new NodeEnumerator(macro, self);
        }

        [System.Serializable]
        internal sealed class NodeEnumerator : Boo.Lang.GenericGeneratorEnumerator<Node>, System.Collections.IEnumerator
        {

            internal MacroStatement macroNode;

            internal MacroStatement macroStatement;

            /// <summary>
            /// This field and the ones below record each node of the generated tree as MoveNext
            /// builds it, from the three comparisons down to the nested blocks.
            /// </summary>
            internal ReferenceExpression faceDirectionReference;

            internal ReferenceExpression leftTypeReference;

            internal MemberReferenceExpression leftMemberReference;

            internal BinaryExpression leftComparison;

            internal Block leftBlock;

            internal ReferenceExpression rightTypeReference;

            internal MemberReferenceExpression rightMemberReference;

            internal BinaryExpression rightComparison;

            internal Block rightBlock;

            internal ReferenceExpression doubleTypeReference;

            internal MemberReferenceExpression doubleMemberReference;

            internal BinaryExpression doubleComparison;

            internal Block doubleBlock;

            internal Block otherBlock;

            internal IfStatement doubleIf;

            internal Block rightElseBlock;

            internal IfStatement rightIf;

            internal Block leftElseBlock;

            internal IfStatement leftIf;

            internal MacroStatement macro;

            internal Vface_directions_lrxnMacro self;

            public NodeEnumerator(MacroStatement vface_directions_lrxn, Vface_directions_lrxnMacro self_)
            {
                macro = vface_directions_lrxn;
                self = self_;
            }

            public override bool MoveNext()
            {
                // After Yield(2, ...) the next call reaches case 2, which marks the enumerator
                // finished through YieldDefault(1) and returns false; later calls hit case 1. Any
                // other state runs the expansion below.
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        YieldDefault(1);
                        return false;
                }
                // The null check sits here rather than in the constructor, so it fires only once
                // enumeration starts.
                if (null == macro) { throw new ArgumentNullException("vface_directions_lrxn"); }
                self.__macro = macro;
                macroNode = macro;
                if (!(macroNode is MacroStatement))
                {
                    throw new System.Exception ("`vface_directions_lrxn` macro invocation argument(s) did not match definition: `vface_directions_lrxn((faceDirection as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
                }
                macroStatement = (MacroStatement)macroNode;
                // The name must match exactly, and there must be one argument that is a
                // ReferenceExpression. For example, vface_directions_lrxn dir passes, while
                // vface_directions_lrxn dir, other fails the count and vface_directions_lrxn 3
                // fails the type test.
                if (macroStatement.Name != "vface_directions_lrxn" || 1 != macroStatement.Arguments.Count || !(macroStatement.Arguments[0] is ReferenceExpression))
                {
                    throw new System.Exception ("`vface_directions_lrxn` macro invocation argument(s) did not match definition: `vface_directions_lrxn((faceDirection as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
                }
                // The same argument is lifted into all three comparisons, so each test compares
                // the one caller-supplied expression.
                ReferenceExpression faceDirection = (ReferenceExpression)macroStatement.Arguments[0];
                faceDirectionReference = faceDirection;

                // Yields a single IfStatement and moves to state 2. The statement's false block
                // holds the Right test, and the false block of the Right test holds the Double
                // test. The body must have at least four statements: with fewer, the Statements[n]
                // indexing fails partway through the build, and any statements after the fourth
                // are left out. For example, when faceDirection is the same object as
                // VerticalFace.Right, the Left test fails, the Right test passes and body
                // statement 1 runs. When it matches none of the three, the innermost false block
                // runs body statement 3. Every new node gets LexicalInfo.Empty.
                return Yield
                (
                2,
                leftIf = new Boo.Lang.Compiler.Ast.IfStatement(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Condition = (leftComparison = new Boo.Lang.Compiler.Ast.BinaryExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Operator = Boo.Lang.Compiler.Ast.BinaryOperatorType.ReferenceEquality,
                Left = Boo.Lang.Compiler.Ast.Expression.Lift(faceDirection),
                Right = (leftMemberReference = new Boo.Lang.Compiler.Ast.MemberReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Target = (leftTypeReference = new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Name = "VerticalFace",
                }),
                Name = "Left",
                }),
                }),
                TrueBlock = (leftBlock = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Statements = Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[]{Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[0]))}),
                }),
                FalseBlock = (leftElseBlock = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Statements = Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[]{Boo.Lang.Compiler.Ast.Statement.Lift(rightIf = new Boo.Lang.Compiler.Ast.IfStatement(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Condition = (rightComparison = new Boo.Lang.Compiler.Ast.BinaryExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Operator = Boo.Lang.Compiler.Ast.BinaryOperatorType.ReferenceEquality,
                Left = Boo.Lang.Compiler.Ast.Expression.Lift(faceDirection),
                Right = (rightMemberReference = new Boo.Lang.Compiler.Ast.MemberReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Target = (rightTypeReference = new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Name = "VerticalFace",
                }),
                Name = "Right",
                }),
                }),
                TrueBlock = (rightBlock = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Statements = Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[]{Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[1]))}),
                }),
                FalseBlock = (rightElseBlock = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Statements = Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[]{Boo.Lang.Compiler.Ast.Statement.Lift(doubleIf = new Boo.Lang.Compiler.Ast.IfStatement(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Condition = (doubleComparison = new Boo.Lang.Compiler.Ast.BinaryExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Operator = Boo.Lang.Compiler.Ast.BinaryOperatorType.ReferenceEquality,
                Left = Boo.Lang.Compiler.Ast.Expression.Lift(faceDirection),
                Right = (doubleMemberReference = new Boo.Lang.Compiler.Ast.MemberReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Target = (doubleTypeReference = new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Name = "VerticalFace",
                }),
                Name = "Double",
                }),
                }),
                TrueBlock = (doubleBlock = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Statements = Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[]{Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[2]))}),
                }),
                FalseBlock = (otherBlock = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty){
                Statements = Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[]{Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[3]))}),
                }),
                })}),
                }),
                })}),
                }),
                }
                );
            }
        }
    }
}
