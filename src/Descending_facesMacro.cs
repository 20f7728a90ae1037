/*
 * Defines a Boo compiler macro, descending_faces, that takes one bare name and expands into a
 * single private method at the point of use. The macro object hands expansion to
 * ExpansionGenerator, whose enumerator does all its work on the first MoveNext. That call checks
 * the argument shape, derives a method name and a member name from the argument, builds the
 * method's syntax tree node by node, and yields it once. The generated method seeds a
 * SortedDictionary of int to Tile from Autotile.Descending(), then overwrites or adds an entry for
 * each center set of the chosen autotileset, using that set's matching face member, and returns
 * the dictionary. Nothing is checked or built until the generator is enumerated.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using Boo.Lang.Runtime;

/// <summary>
/// Expansion goes through ExpandGeneratorImpl; ExpandImpl only throws, so the generator path is the
/// only working one.
/// </summary>
[System.Serializable]
public sealed class Descending_facesMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
    /// <summary>
    /// Holds the macro statement most recently handed to an expansion, written by the enumerator
    /// when it starts.
    /// </summary>
    private global::Boo.Lang.Compiler.Ast.MacroStatement __macro;
    
    public Descending_facesMacro()
    {
    }
    
    /// <summary>
    /// The base constructor receives the context first, then a null context is rejected here.
    /// </summary>
    public Descending_facesMacro(global::Boo.Lang.Compiler.CompilerContext context) : 
            base(context)
    {
        if (context == null) throw new System.ArgumentNullException("context");
    }
    
    /// <summary>
    /// Returns a lazy generator, so the null check and the argument check in the enumerator run
    /// only when the compiler enumerates the result, not during this call.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<global::Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces)
    {
        return new ExpansionGenerator(descending_faces, this);
    }
    
    /// <summary>
    /// Always throws; this macro can only be expanded through ExpandGeneratorImpl.
    /// </summary>
    protected override global::Boo.Lang.Compiler.Ast.Statement ExpandImpl(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces)
    {
        throw new global::System.NotImplementedException("Boo installed version is older than the new macro syntax \'descending_faces\' is using. Read BOO-1077 for more info.");
    }

    /// <summary>
    /// Enumerable wrapper that captures the macro statement and its owning macro. Each
    /// GetEnumerator call starts a fresh enumerator, so each enumeration rebuilds the method from
    /// scratch.
    /// </summary>
    [System.Serializable]
    internal sealed class ExpansionGenerator : global::Boo.Lang.GenericGenerator<global::Boo.Lang.Compiler.Ast.Node>
    {
        internal global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces;
        /// <summary>
        /// Owning macro, passed down so the enumerator can record the statement on it.
        /// </summary>
        internal global::Descending_facesMacro self_;
        
        public ExpansionGenerator(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces, global::Descending_facesMacro self_)
        {
            this.descending_faces = descending_faces;
            this.self_ = self_;
        }
        
        public override global::System.Collections.Generic.IEnumerator<global::Boo.Lang.Compiler.Ast.Node> GetEnumerator()
        {
            // Hands over only the captured statement and macro, so no state carries over from an
            // earlier enumerator.
            return new ExpansionGenerator.ExpansionEnumerator(this.descending_faces, this.self_);
        }
        
        /// <summary>
        /// State machine that produces exactly one node. From the starting state it validates and
        /// builds; state 2 means the method has been yielded; state 1 means the sequence is
        /// finished.
        /// </summary>
        [System.Serializable]
        internal sealed class ExpansionEnumerator : global::Boo.Lang.GenericGeneratorEnumerator<global::Boo.Lang.Compiler.Ast.Node>, global::System.Collections.IEnumerator
        {
            /// <summary>
            /// These fields keep each syntax-tree piece alive across MoveNext calls; only method is
            /// yielded, and the others become parts of it.
            /// </summary>
            internal global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces;
            internal global::Boo.Lang.Compiler.Ast.MacroStatement macro;
            /// <summary>
            /// The user's argument, for example the name left in descending_faces(left).
            /// </summary>
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression faceType;
            /// <summary>
            /// Name for the generated method, for example DescendingLeftFaces.
            /// </summary>
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression facesProperty;
            /// <summary>
            /// Name of the member read from each center set, for example leftFace.
            /// </summary>
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression referenceId;
            internal global::Boo.Lang.Compiler.Ast.BinaryExpression createTileset;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression kvValue;
            internal global::Boo.Lang.Compiler.Ast.BinaryExpression assignFace;
            internal global::Boo.Lang.Compiler.Ast.Block loopBody;
            internal global::Boo.Lang.Compiler.Ast.ForStatement loop;
            internal global::Boo.Lang.Compiler.Ast.ReturnStatement returnTileset;
            internal global::Boo.Lang.Compiler.Ast.Block methodBody;
            internal global::Boo.Lang.Compiler.Ast.Method method;
            /// <summary>
            /// The raw argument as received; it is copied into descending_faces only after the null
            /// check.
            /// </summary>
            internal global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces_ref;
            internal global::Descending_facesMacro self_;
            
            public ExpansionEnumerator(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces, global::Descending_facesMacro self_)
            {
                this.descending_faces_ref = descending_faces;
                this.self_ = self_;
            }
            
            public override bool MoveNext()
            {
                // A call after the yield (state 2) finishes the sequence, and any call after that
                // (state 1) keeps returning false.
                switch (this._state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        // Moves to the finished state so later calls land in case 1.
                        this.YieldDefault(1);
                        return false;
                    }
                }
                // Null is rejected here rather than in ExpandGeneratorImpl, so the exception
                // surfaces on the first MoveNext.
                if (descending_faces_ref == null) throw new System.ArgumentNullException("descending_faces");
                // Written on every enumeration, so the macro keeps the last statement it expanded.
                self_.__macro = descending_faces_ref;
                this.descending_faces = descending_faces_ref;
                if (this.descending_faces is global::Boo.Lang.Compiler.Ast.MacroStatement)
                {
                    this.macro = this.descending_faces;
                    // The statement must be named descending_faces and carry exactly one argument
                    // that is a plain reference. Anything else, such as two arguments or a string
                    // literal, falls through to the exception at the end.
                    if (macro.Name == "descending_faces" && 1 == macro.Arguments.Count && macro.Arguments[0] is global::Boo.Lang.Compiler.Ast.ReferenceExpression)
                    {
                        this.faceType = (global::Boo.Lang.Compiler.Ast.ReferenceExpression)macro.Arguments[0];
                        // Builds Descending, then the first letter upper-cased, then the rest,
                        // then Faces. For left: Mid gives l, ToUpper gives L, Substring(1) gives
                        // eft, so the result is DescendingLeftFaces. A one-letter name such as x
                        // gives DescendingXFaces, because Substring(1) is then empty.
                        this.facesProperty = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Descending", RuntimeServices.Mid(faceType.Name, 0, 1).ToUpper()), faceType.Name.Substring(1)), "Faces"));
                        // Appends Face with the case left as written, so left becomes leftFace.
                        this.referenceId = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(RuntimeServices.op_Addition(faceType.Name, "Face"));

                        // The generated method carries no source position and is private.
                        this.method = new global::Boo.Lang.Compiler.Ast.Method(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        this.method.Modifiers = global::Boo.Lang.Compiler.Ast.TypeMemberModifiers.Private;
                        // The single string parameter autotileset is later used as the key into
                        // the configured sets.
                        this.method.Parameters = global::Boo.Lang.Compiler.Ast.ParameterDeclarationCollection.FromArray(false, new global::Boo.Lang.Compiler.Ast.ParameterDeclaration[1]
                        {
                            new global::Boo.Lang.Compiler.Ast.ParameterDeclaration(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Name = "autotileset",
                                Type = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "string" }
                            }
                        });
                        // The declared return type is IEnumerable of KeyValuePair[of int, Tile],
                        // which the returned SortedDictionary satisfies.
                        this.method.ReturnType = new global::Boo.Lang.Compiler.Ast.GenericTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            IsPointer = false,
                            Name = "Generic.IEnumerable",
                            GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[1]
                            {
                                new global::Boo.Lang.Compiler.Ast.GenericTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    IsPointer = false,
                                    Name = "Generic.KeyValuePair",
                                    GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[2]
                                    {
                                        new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "int" },
                                        new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "Tile" }
                                    })
                                }
                            })
                        };

                        // First statement: tileset = Generic.SortedDictionary[of int,
                        // Tile](Autotile.Descending()), which copies what Autotile.Descending()
                        // returns into a new dictionary sorted by its int keys.
                        this.createTileset = new global::Boo.Lang.Compiler.Ast.BinaryExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Operator = global::Boo.Lang.Compiler.Ast.BinaryOperatorType.Assign,
                            Left = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "tileset" },
                            Right = new global::Boo.Lang.Compiler.Ast.MethodInvocationExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Target = new global::Boo.Lang.Compiler.Ast.GenericReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    Target = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Name = "SortedDictionary",
                                        Target = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "Generic" }
                                    },
                                    GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[2]
                                    {
                                        new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "int" },
                                        new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "Tile" }
                                    })
                                },
                                Arguments = global::Boo.Lang.Compiler.Ast.ExpressionCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Expression[1]
                                {
                                    new global::Boo.Lang.Compiler.Ast.MethodInvocationExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Target = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                        {
                                            Name = "Descending",
                                            Target = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "Autotile" }
                                        }
                                    }
                                })
                            }
                        };

                        // Second statement: a typed for loop over
                        // AutotileConfig.config.sets[autotileset].centerSets, binding each item as
                        // kv of type KeyValuePair[of int, AutotileCenterSet].
                        this.loop = new global::Boo.Lang.Compiler.Ast.ForStatement(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        this.loop.Declarations = global::Boo.Lang.Compiler.Ast.DeclarationCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Declaration[1]
                        {
                            new global::Boo.Lang.Compiler.Ast.Declaration(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Name = "kv",
                                Type = new global::Boo.Lang.Compiler.Ast.GenericTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    IsPointer = false,
                                    Name = "Generic.KeyValuePair",
                                    GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[2]
                                    {
                                        new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "int" },
                                        new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "AutotileCenterSet" }
                                    })
                                }
                            }
                        });
                        this.loop.Iterator = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Name = "centerSets",
                            Target = new global::Boo.Lang.Compiler.Ast.SlicingExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Target = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    Name = "sets",
                                    Target = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Name = "config",
                                        Target = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "AutotileConfig" }
                                    }
                                },
                                Indices = global::Boo.Lang.Compiler.Ast.SliceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Slice[1]
                                {
                                    new global::Boo.Lang.Compiler.Ast.Slice(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        // The method's own parameter indexes sets, so the set is
                                        // chosen when the generated method is called, not at
                                        // expansion.
                                        Begin = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "autotileset" }
                                    }
                                })
                            }
                        };

                        // The loop body assigns to tileset[kv.Key]. Its right side is attached
                        // further down, once the face member name is known.
                        this.assignFace = new global::Boo.Lang.Compiler.Ast.BinaryExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Operator = global::Boo.Lang.Compiler.Ast.BinaryOperatorType.Assign,
                            Left = new global::Boo.Lang.Compiler.Ast.SlicingExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Target = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "tileset" },
                                Indices = global::Boo.Lang.Compiler.Ast.SliceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Slice[1]
                                {
                                    new global::Boo.Lang.Compiler.Ast.Slice(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Begin = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                        {
                                            Name = "Key",
                                            Target = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "kv" }
                                        }
                                    }
                                })
                            }
                        };
                        // Built on its own so it can serve as the target of the member reference
                        // whose name comes from referenceId.
                        this.kvValue = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Name = "Value",
                            Target = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "kv" }
                        };
                        // The right side becomes kv.Value.leftFace in the left example; LiftName
                        // takes the name text out of the reference expression. Assigning by key
                        // replaces the seeded Tile for that key, or adds a new entry if the key
                        // was absent.
                        this.assignFace.Right = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(this.kvValue, global::Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(referenceId));

                        this.loopBody = new global::Boo.Lang.Compiler.Ast.Block(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        // The loop body holds just the one assignment.
                        this.loopBody.Statements = global::Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Statement[1]
                        {
                            global::Boo.Lang.Compiler.Ast.Statement.Lift(this.assignFace)
                        });
                        this.loop.Block = this.loopBody;

                        // Third statement: returns the filled dictionary.
                        this.returnTileset = new global::Boo.Lang.Compiler.Ast.ReturnStatement(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Expression = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "tileset" }
                        };

                        this.methodBody = new global::Boo.Lang.Compiler.Ast.Block(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        // Order matters here: tileset must be assigned before the loop writes into
                        // it, and the return must come last.
                        this.methodBody.Statements = global::Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Statement[3]
                        {
                            global::Boo.Lang.Compiler.Ast.Statement.Lift(this.createTileset),
                            global::Boo.Lang.Compiler.Ast.Statement.Lift(this.loop),
                            global::Boo.Lang.Compiler.Ast.Statement.Lift(this.returnTileset)
                        });
                        this.method.Body = this.methodBody;
                        // The name comes from facesProperty, so each use with a different argument
                        // produces a differently named method. Two uses with the same argument in
                        // one type would produce the same name.
                        this.method.Name = global::Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(facesProperty);
                        // Records the method as the current node, moves to state 2 and reports
                        // success; the next MoveNext ends the sequence.
                        return this.Yield(2, this.method);
                    }
                }
                
                // Reached only when the argument check fails; the message shows the expected form
                // of the call.
                throw new global::System.Exception("`descending_faces` macro invocation argument(s) did not match definition: `descending_faces((faceType as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
            }
        }
    }
}
