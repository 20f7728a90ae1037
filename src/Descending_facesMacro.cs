using System;
using System.Collections.Generic;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using Boo.Lang.Runtime;

[System.Serializable]
public sealed class Descending_facesMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
    private global::Boo.Lang.Compiler.Ast.MacroStatement __macro;
    
    public Descending_facesMacro()
    {
    }
    
    /// <summary>
    /// A null context is rejected here, after the base constructor has already received it.
    /// </summary>
    public Descending_facesMacro(global::Boo.Lang.Compiler.CompilerContext context) : 
            base(context)
    {
        if (context == null) throw new System.ArgumentNullException("context");
    }
    
    /// <summary>
    /// Expansion is lazy: nodes are built only while the returned sequence is enumerated.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<global::Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces)
    {
        return new __Descending_facesMacro__ab__(descending_faces, this);
    }
    
    protected override global::Boo.Lang.Compiler.Ast.Statement ExpandImpl(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces)
    {
        // Only the generator form of expansion is supported; this path always throws.
        throw new global::System.NotImplementedException("Boo installed version is older than the new macro syntax \'descending_faces\' is using. Read BOO-1077 for more info.");
    }

    [System.Serializable]
    internal sealed class __Descending_facesMacro__ab__ : global::Boo.Lang.GenericGenerator<global::Boo.Lang.Compiler.Ast.Node>
    {
        internal global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces;
        internal global::Descending_facesMacro self_;
        
        public __Descending_facesMacro__ab__(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces, global::Descending_facesMacro self_)
        {
            this.descending_faces = descending_faces;
            this.self_ = self_;
        }
        
        public override global::System.Collections.Generic.IEnumerator<global::Boo.Lang.Compiler.Ast.Node> GetEnumerator()
        {
            return new __Descending_facesMacro__ab__.__Descending_facesMacro__ab__Enumerator(this.descending_faces, this.self_);
        }
        
        [System.Serializable]
        internal sealed class __Descending_facesMacro__ab__Enumerator : global::Boo.Lang.GenericGeneratorEnumerator<global::Boo.Lang.Compiler.Ast.Node>, global::System.Collections.IEnumerator
        {
            internal global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces;
            internal global::Boo.Lang.Compiler.Ast.MacroStatement macro;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression faceType;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression facesProperty;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression referenceId;
            internal global::Boo.Lang.Compiler.Ast.SimpleTypeReference __initializer1;
            internal global::Boo.Lang.Compiler.Ast.ParameterDeclaration __initializer2;
            internal global::Boo.Lang.Compiler.Ast.SimpleTypeReference __initializer3;
            internal global::Boo.Lang.Compiler.Ast.SimpleTypeReference __initializer4;
            internal global::Boo.Lang.Compiler.Ast.GenericTypeReference __initializer5;
            internal global::Boo.Lang.Compiler.Ast.GenericTypeReference __initializer6;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer7;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer8;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression __initializer9;
            internal global::Boo.Lang.Compiler.Ast.SimpleTypeReference __initializer10;
            internal global::Boo.Lang.Compiler.Ast.SimpleTypeReference __initializer11;
            internal global::Boo.Lang.Compiler.Ast.GenericReferenceExpression __initializer12;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer13;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression __initializer14;
            internal global::Boo.Lang.Compiler.Ast.MethodInvocationExpression __initializer15;
            internal global::Boo.Lang.Compiler.Ast.MethodInvocationExpression __initializer16;
            internal global::Boo.Lang.Compiler.Ast.BinaryExpression __initializer17;
            internal global::Boo.Lang.Compiler.Ast.SimpleTypeReference __initializer18;
            internal global::Boo.Lang.Compiler.Ast.SimpleTypeReference __initializer19;
            internal global::Boo.Lang.Compiler.Ast.GenericTypeReference __initializer20;
            internal global::Boo.Lang.Compiler.Ast.Declaration __initializer21;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer22;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression __initializer23;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression __initializer24;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer25;
            internal global::Boo.Lang.Compiler.Ast.Slice __initializer26;
            internal global::Boo.Lang.Compiler.Ast.SlicingExpression __initializer27;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression __initializer28;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer29;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer30;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression __initializer31;
            internal global::Boo.Lang.Compiler.Ast.Slice __initializer32;
            internal global::Boo.Lang.Compiler.Ast.SlicingExpression __initializer33;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer34;
            internal global::Boo.Lang.Compiler.Ast.MemberReferenceExpression __initializer35;
            internal global::Boo.Lang.Compiler.Ast.BinaryExpression __initializer36;
            internal global::Boo.Lang.Compiler.Ast.Block __initializer37;
            internal global::Boo.Lang.Compiler.Ast.ForStatement __initializer38;
            internal global::Boo.Lang.Compiler.Ast.ReferenceExpression __initializer39;
            internal global::Boo.Lang.Compiler.Ast.ReturnStatement __initializer40;
            internal global::Boo.Lang.Compiler.Ast.Block __initializer41;
            internal global::Boo.Lang.Compiler.Ast.Method __initializer42;
            internal global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces_ref;
            internal global::Descending_facesMacro self_;
            
            public __Descending_facesMacro__ab__Enumerator(global::Boo.Lang.Compiler.Ast.MacroStatement descending_faces, global::Descending_facesMacro self_)
            {
                this.descending_faces_ref = descending_faces;
                this.self_ = self_;
            }
            
            public override bool MoveNext()
            {
                // State 1 means the sequence has ended and state 2 means the method has already
                // been yielded; any other state is the first call, which builds and yields the
                // node.
                switch (this._state)
                {
                    case 1:
                    {
                        return false;
                    }
                    case 2:
                    {
                        this.YieldDefault(1);
                        return false;
                    }
                }
                // The null check runs on the first MoveNext rather than in the constructor, so a
                // null statement is reported only when the expansion is enumerated.
                if (descending_faces_ref == null) throw new System.ArgumentNullException("descending_faces");
                // The macro statement currently being expanded is recorded on the owning macro
                // before anything else happens.
                self_.__macro = descending_faces_ref;
                this.descending_faces = descending_faces_ref;
                if (this.descending_faces is global::Boo.Lang.Compiler.Ast.MacroStatement)
                {
                    global::Boo.Lang.Compiler.Ast.MacroStatement cast_0;
                    this.macro = cast_0 = this.descending_faces;
                    // Only the exact form descending_faces(name) with a single bare identifier is
                    // accepted; a string literal, a dotted name, no arguments or two arguments all
                    // fall through to the exception at the end.
                    if (cast_0.Name == "descending_faces" && 1 == cast_0.Arguments.Count && cast_0.Arguments[0] is global::Boo.Lang.Compiler.Ast.ReferenceExpression)
                    {
                        global::Boo.Lang.Compiler.Ast.ReferenceExpression cast_1;
                        this.faceType = cast_1 = ((global::Boo.Lang.Compiler.Ast.ReferenceExpression)(cast_0.Arguments[0]));
                        // The generated method's name is "Descending" + the face name with its
                        // first character upper-cased + "Faces"; for a face named "north" that
                        // gives "DescendingNorthFaces". A one-character name yields an empty
                        // Substring(1) and still works, but an empty name would fail in Substring.
                        this.facesProperty = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Descending", RuntimeServices.Mid(cast_1.Name, 0, 1).ToUpper()), cast_1.Name.Substring(1)), "Faces"));
                        // Each center set is read through the member named after the face plus
                        // "Face", so "north" reads kv.Value.northFace; the face name's casing is
                        // kept here, unlike in the method name.
                        this.referenceId = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(RuntimeServices.op_Addition(cast_1.Name, "Face"));

                        this.__initializer42 = new global::Boo.Lang.Compiler.Ast.Method(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        this.__initializer42.Modifiers = global::Boo.Lang.Compiler.Ast.TypeMemberModifiers.Private;
                        // A placeholder name; the real name is assigned just before the method is
                        // yielded.
                        this.__initializer42.Name = "$";
                        // The generated method has one parameter, autotileset, a string naming the
                        // set to look up in the configuration.
                        this.__initializer42.Parameters = global::Boo.Lang.Compiler.Ast.ParameterDeclarationCollection.FromArray(false, new global::Boo.Lang.Compiler.Ast.ParameterDeclaration[1]
                        {
                            this.__initializer2 = new global::Boo.Lang.Compiler.Ast.ParameterDeclaration(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Name = "autotileset",
                                Type = (this.__initializer1 = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "string" })
                            }
                        });
                        // The declared return type is IEnumerable of KeyValuePair[of int, Tile],
                        // but the value returned is the SortedDictionary itself, so callers can
                        // enumerate it in key order.
                        this.__initializer42.ReturnType = (this.__initializer6 = new global::Boo.Lang.Compiler.Ast.GenericTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            IsPointer = false,
                            Name = "Generic.IEnumerable",
                            GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[1]
                            {
                                this.__initializer5 = new global::Boo.Lang.Compiler.Ast.GenericTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    IsPointer = false,
                                    Name = "Generic.KeyValuePair",
                                    GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[2]
                                    {
                                        this.__initializer3 = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "int" },
                                        this.__initializer4 = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "Tile" }
                                    })
                                }
                            })
                        });

                        // tileset = Generic.SortedDictionary[of int, Tile](Autotile.Descending()).
                        // The keys stay sorted by whatever comparer Autotile.Descending returns,
                        // which sets the order of the entries in the result.
                        this.__initializer17 = new global::Boo.Lang.Compiler.Ast.BinaryExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Operator = global::Boo.Lang.Compiler.Ast.BinaryOperatorType.Assign,
                            Left = (this.__initializer7 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "tileset" }),
                            Right = (this.__initializer16 = new global::Boo.Lang.Compiler.Ast.MethodInvocationExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Target = (this.__initializer12 = new global::Boo.Lang.Compiler.Ast.GenericReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    Target = (this.__initializer9 = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Name = "SortedDictionary",
                                        Target = (this.__initializer8 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "Generic" })
                                    }),
                                    GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[2]
                                    {
                                        this.__initializer10 = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "int" },
                                        this.__initializer11 = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "Tile" }
                                    })
                                }),
                                Arguments = global::Boo.Lang.Compiler.Ast.ExpressionCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Expression[1]
                                {
                                    this.__initializer15 = new global::Boo.Lang.Compiler.Ast.MethodInvocationExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Target = (this.__initializer14 = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                        {
                                            Name = "Descending",
                                            Target = (this.__initializer13 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "Autotile" })
                                        })
                                    }
                                })
                            })
                        };

                        // for kv as KeyValuePair[of int, AutotileCenterSet] in
                        // AutotileConfig.config.sets[autotileset].centerSets. An autotileset name
                        // that is not present in sets fails at that lookup when the generated
                        // method runs.
                        this.__initializer38 = new global::Boo.Lang.Compiler.Ast.ForStatement(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        this.__initializer38.Declarations = global::Boo.Lang.Compiler.Ast.DeclarationCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Declaration[1]
                        {
                            this.__initializer21 = new global::Boo.Lang.Compiler.Ast.Declaration(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Name = "kv",
                                Type = (this.__initializer20 = new global::Boo.Lang.Compiler.Ast.GenericTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    IsPointer = false,
                                    Name = "Generic.KeyValuePair",
                                    GenericArguments = global::Boo.Lang.Compiler.Ast.TypeReferenceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.TypeReference[2]
                                    {
                                        this.__initializer18 = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "int" },
                                        this.__initializer19 = new global::Boo.Lang.Compiler.Ast.SimpleTypeReference(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { IsPointer = false, Name = "AutotileCenterSet" }
                                    })
                                })
                            }
                        });
                        this.__initializer38.Iterator = (this.__initializer28 = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Name = "centerSets",
                            Target = (this.__initializer27 = new global::Boo.Lang.Compiler.Ast.SlicingExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Target = (this.__initializer24 = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                {
                                    Name = "sets",
                                    Target = (this.__initializer23 = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Name = "config",
                                        Target = (this.__initializer22 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "AutotileConfig" })
                                    })
                                }),
                                Indices = global::Boo.Lang.Compiler.Ast.SliceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Slice[1]
                                {
                                    this.__initializer26 = new global::Boo.Lang.Compiler.Ast.Slice(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Begin = (this.__initializer25 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "autotileset" })
                                    }
                                })
                            })
                        });

                        // tileset[kv.Key] = kv.Value.<face>Face. The indexer assigns rather than
                        // adds, so if a key occurs twice the later center set replaces the earlier
                        // one instead of throwing.
                        this.__initializer36 = new global::Boo.Lang.Compiler.Ast.BinaryExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Operator = global::Boo.Lang.Compiler.Ast.BinaryOperatorType.Assign,
                            Left = (this.__initializer33 = new global::Boo.Lang.Compiler.Ast.SlicingExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                            {
                                Target = (this.__initializer29 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "tileset" }),
                                Indices = global::Boo.Lang.Compiler.Ast.SliceCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Slice[1]
                                {
                                    this.__initializer32 = new global::Boo.Lang.Compiler.Ast.Slice(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                    {
                                        Begin = (this.__initializer31 = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                                        {
                                            Name = "Key",
                                            Target = (this.__initializer30 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "kv" })
                                        })
                                    }
                                })
                            })
                        };
                        this.__initializer35 = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Name = "Value",
                            Target = (this.__initializer34 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "kv" })
                        };
                        // The member name comes from referenceId rather than a literal, so the
                        // right side is built outside the initializer and attached afterwards; it
                        // must be set before the assignment is lifted into the loop body below.
                        this.__initializer36.Right = new global::Boo.Lang.Compiler.Ast.MemberReferenceExpression((global::Boo.Lang.Compiler.Ast.Expression)this.__initializer35, global::Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(referenceId));

                        this.__initializer37 = new global::Boo.Lang.Compiler.Ast.Block(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        this.__initializer37.Statements = global::Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Statement[1]
                        {
                            global::Boo.Lang.Compiler.Ast.Statement.Lift((global::Boo.Lang.Compiler.Ast.Expression)this.__initializer36)
                        });
                        this.__initializer38.Block = this.__initializer37;

                        this.__initializer40 = new global::Boo.Lang.Compiler.Ast.ReturnStatement(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty)
                        {
                            Expression = (this.__initializer39 = new global::Boo.Lang.Compiler.Ast.ReferenceExpression(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty) { Name = "tileset" })
                        };

                        this.__initializer41 = new global::Boo.Lang.Compiler.Ast.Block(global::Boo.Lang.Compiler.Ast.LexicalInfo.Empty);
                        // Statement order matters: the dictionary is created first, filled by the
                        // loop, and only then returned.
                        this.__initializer41.Statements = global::Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new global::Boo.Lang.Compiler.Ast.Statement[3]
                        {
                            global::Boo.Lang.Compiler.Ast.Statement.Lift((global::Boo.Lang.Compiler.Ast.Expression)this.__initializer17),
                            global::Boo.Lang.Compiler.Ast.Statement.Lift((global::Boo.Lang.Compiler.Ast.Statement)this.__initializer38),
                            global::Boo.Lang.Compiler.Ast.Statement.Lift((global::Boo.Lang.Compiler.Ast.Statement)this.__initializer40)
                        });
                        this.__initializer42.Body = this.__initializer41;
                        // The placeholder name "$" set earlier is replaced here with the derived
                        // name; the method must not be yielded before this line runs or it would
                        // keep the placeholder.
                        this.__initializer42.Name = global::Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(facesProperty);
                        // State 2 means the single method node has been handed out; the next
                        // MoveNext finishes the sequence, so each macro use expands to exactly one
                        // method.
                        return this.Yield(2, (global::Boo.Lang.Compiler.Ast.Node)this.__initializer42);
                    }
                }
                
                // Reached when the statement does not match the single-identifier form, with a
                // message that shows the expected signature.
                throw new global::System.Exception("`descending_faces` macro invocation argument(s) did not match definition: `descending_faces((faceType as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
            }
        }
    }
}
