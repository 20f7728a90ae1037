/*
 * Rewrites a `hface_directions_cgxn` macro call that takes one reference argument into a nested
 * if/else chain. The chain tests that argument for equality against HorizontalFace.Down, then Up,
 * then Double, and puts body statements 0, 1, 2 and 3 into the matching branches, with statement 3
 * as the fallback. Expansion runs only through the generator path: ExpandGeneratorImpl returns an
 * ExpansionGenerator, and each enumeration of it creates an ExpansionEnumerator. On its first
 * MoveNext that enumerator checks the call, builds the tree, records the macro in the owner's
 * __macro field and yields the top if statement once.
 */
using Boo.Lang;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using System;


[Serializable()]
public sealed class Hface_directions_cgxnMacro : LexicalInfoPreservingGeneratorMacro
{
    
    /// <summary>
    /// Overwritten with the invocation being expanded when an enumerator's first MoveNext runs, so
    /// after several expansions it holds the latest one.
    /// </summary>
    private MacroStatement __macro;
    
    public Hface_directions_cgxnMacro()
    {
    }
    
    /// <summary>
    /// The base constructor receives the context before the null test runs, so a null context
    /// throws only after base construction.
    /// </summary>
    public Hface_directions_cgxnMacro(CompilerContext context) : 
            base(context)
    {
        if ((context == null))
        {
            throw new ArgumentNullException("context");
        }
    }

    /// <summary>
    /// Nothing is checked or built here; validation and tree construction wait until the returned
    /// sequence is enumerated.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(MacroStatement hface_directions_cgxn)
    {
        return new ExpansionGenerator(hface_directions_cgxn, this);
    }

    /// <summary>
    /// The single-statement expansion route always throws, so this macro can only be expanded
    /// through ExpandGeneratorImpl.
    /// </summary>
    protected override Boo.Lang.Compiler.Ast.Statement ExpandImpl(MacroStatement hface_directions_cgxn)
    {
        throw new System.NotImplementedException("Boo installed version is older than the new macro syntax 'hface_directions_cgxn' is using. Read BOO-1077 for more info.");
    }

    [Serializable()]
    internal sealed class ExpansionGenerator : GenericGenerator<Boo.Lang.Compiler.Ast.Node>
    {
        internal MacroStatement macroStatement;
        
        internal Hface_directions_cgxnMacro owner;
        
        public ExpansionGenerator(MacroStatement hface_directions_cgxn, Hface_directions_cgxnMacro self_)
        {
            macroStatement = hface_directions_cgxn;
            owner = self_;
        }

        /// <summary>
        /// Every call returns a new enumerator, so enumerating the generator twice builds two
        /// separate if chains from the same body statements.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<Boo.Lang.Compiler.Ast.Node> GetEnumerator()
        {
            return new ExpansionEnumerator(this.macroStatement, this.owner);
        }

        [Serializable()]
        internal sealed class ExpansionEnumerator : GenericGeneratorEnumerator<Boo.Lang.Compiler.Ast.Node>, System.Collections.IEnumerator
        {
            /// <summary>
            /// These fields hold each node as it is built, so the whole tree stays reachable from
            /// the enumerator after the yield.
            /// </summary>
            internal MacroStatement candidate;
            
            internal MacroStatement matchedMacro;
            
            internal ReferenceExpression faceDirection;
            
            internal ReferenceExpression downTypeReference;
            
            internal MemberReferenceExpression downMember;
            
            internal BinaryExpression downComparison;
            
            internal Block downBlock;
            
            internal ReferenceExpression upTypeReference;
            
            internal MemberReferenceExpression upMember;
            
            internal BinaryExpression upComparison;
            
            internal Block upBlock;
            
            internal ReferenceExpression doubleTypeReference;
            
            internal MemberReferenceExpression doubleMember;
            
            internal BinaryExpression doubleComparison;
            
            internal Block doubleBlock;
            
            internal Block otherwiseBlock;
            
            internal IfStatement doubleIf;
            
            internal Block notUpBlock;
            
            internal IfStatement upIf;
            
            internal Block notDownBlock;
            
            internal IfStatement downIf;
            
            internal MacroStatement macro;
            
            internal Hface_directions_cgxnMacro self;
            
            public ExpansionEnumerator(MacroStatement hface_directions_cgxn, Hface_directions_cgxnMacro self_)
            {
                macro = hface_directions_cgxn;
                self = self_;
            }

            public override bool MoveNext()
            {
                // The state runs 0 to 2 to 1: state 0 builds the tree and yields it, state 2 ends
                // the sequence, and state 1 or any other value means it is done.
                switch (this._state)
                {
                    case 0:
                        // A null invocation is caught only at this first MoveNext, not when
                        // ExpandGeneratorImpl is called.
                        if (macro == null)
                        {
                            throw new System.ArgumentNullException("hface_directions_cgxn");
                        }
                        self.__macro = macro;
                        candidate = macro;
                        if (candidate is MacroStatement)
                        {
                            matchedMacro = candidate;
                            // A call matches only when the name is exact, there is exactly one
                            // argument, and that argument is a plain reference. For example,
                            // `hface_directions_cgxn side` matches, while `hface_directions_cgxn
                            // side, other` or `hface_directions_cgxn 3` goes to the exception
                            // below.
                            if ((((matchedMacro.Name == "hface_directions_cgxn") 
                                        && (1 == matchedMacro.Arguments.Count)) 
                                        && (matchedMacro.Arguments[0] is ReferenceExpression)))
                            {
                                faceDirection = ((ReferenceExpression)(matchedMacro.Arguments[0]));
                                // Builds the outer `if faceDirection == HorizontalFace.Down` test.
                                // The type name is a bare reference, so it is resolved wherever
                                // the expansion lands.
                                downIf = new IfStatement(LexicalInfo.Empty);
                                downIf.Condition = downComparison = new BinaryExpression(LexicalInfo.Empty);
                                downComparison.Operator = BinaryOperatorType.Equality;
                                // The same argument node is lifted into each of the three
                                // comparisons, so the expression is evaluated once per test that
                                // is reached.
                                downComparison.Left = Boo.Lang.Compiler.Ast.Expression.Lift(faceDirection);
                                downComparison.Right = downMember = new MemberReferenceExpression(LexicalInfo.Empty);
                                downMember.Name = "Down";
                                downMember.Target = downTypeReference = new ReferenceExpression(LexicalInfo.Empty);
                                downTypeReference.Name = "HorizontalFace";
                                downIf.TrueBlock = (downBlock = new Block(LexicalInfo.Empty));
                                // The body is read by index 0 to 3, so the macro body is expected
                                // to hold at least four statements in the order Down, Up, Double,
                                // fallback.
                                downBlock.Statements = StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                            Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[0]))});
                                // Each later test sits inside the previous test's else block, so
                                // at most one of the four body statements runs.
                                downIf.FalseBlock = (notDownBlock = new Block(LexicalInfo.Empty));
                                notDownBlock.Statements = StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                            Boo.Lang.Compiler.Ast.Statement.Lift(upIf = new IfStatement(LexicalInfo.Empty))});
                                upIf.Condition = upComparison = new BinaryExpression(LexicalInfo.Empty);
                                upComparison.Operator = BinaryOperatorType.Equality;
                                upComparison.Left = Boo.Lang.Compiler.Ast.Expression.Lift(faceDirection);
                                upComparison.Right = upMember = new MemberReferenceExpression(LexicalInfo.Empty);
                                upMember.Name = "Up";
                                upMember.Target = upTypeReference = new ReferenceExpression(LexicalInfo.Empty);
                                upTypeReference.Name = "HorizontalFace";
                                // Trace: when faceDirection equals HorizontalFace.Up, the Down
                                // test fails, this branch runs body statement 1, and the Double
                                // test is never evaluated.
                                upIf.TrueBlock = (upBlock = new Block(LexicalInfo.Empty));
                                upBlock.Statements = StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                            Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[1]))});
                                upIf.FalseBlock = (notUpBlock = new Block(LexicalInfo.Empty));
                                notUpBlock.Statements = StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                            Boo.Lang.Compiler.Ast.Statement.Lift(doubleIf = new IfStatement(LexicalInfo.Empty))});
                                doubleIf.Condition = doubleComparison = new BinaryExpression(LexicalInfo.Empty);
                                doubleComparison.Operator = BinaryOperatorType.Equality;
                                doubleComparison.Left = Boo.Lang.Compiler.Ast.Expression.Lift(faceDirection);
                                doubleComparison.Right = doubleMember = new MemberReferenceExpression(LexicalInfo.Empty);
                                doubleMember.Name = "Double";
                                doubleMember.Target = doubleTypeReference = new ReferenceExpression(LexicalInfo.Empty);
                                doubleTypeReference.Name = "HorizontalFace";
                                doubleIf.TrueBlock = (doubleBlock = new Block(LexicalInfo.Empty));
                                doubleBlock.Statements = StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                            Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[2]))});
                                // Any value other than Down, Up or Double falls through all three
                                // tests to body statement 3.
                                doubleIf.FalseBlock = (otherwiseBlock = new Block(LexicalInfo.Empty));
                                otherwiseBlock.Statements = StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                            Boo.Lang.Compiler.Ast.Statement.Lift(Boo.Lang.Compiler.Ast.Statement.Lift(macro.Body.Statements[3]))});
                                // Sets the state to 2 and makes downIf the current node, so the
                                // caller receives the whole nested chain as a single statement.
                                return this.Yield(2, downIf);
                            }
                            else
                            {
                                // This message is also what a caller sees when the argument count
                                // or type is wrong, not only when the name differs.
                                throw new System.Exception("`hface_directions_cgxn` macro invocation argument(s) did not match definition: `hface_direc" +
                                        "tions_cgxn((faceDirection as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
                            }
                        }
                        else
                        {
                            throw new System.Exception("`hface_directions_cgxn` macro invocation argument(s) did not match definition: `hface_direc" +
                                    "tions_cgxn((faceDirection as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
                        }
                    // The second MoveNext moves to state 1 and then falls through to return false,
                    // so the sequence holds exactly one node.
                    case 2:
                        this.YieldDefault(1);
                        break;
                    // Any further MoveNext calls after the end keep returning false without
                    // rebuilding anything.
                    case 1:
                    default:
                        break;
                }
                return false;
            }
        }
    }
}
