// Stand-in for the Boo compiler (Boo.Lang.Compiler): the macro base class that the compiler
// expands invocations through, and the context it hands to each macro.
using System.Collections.Generic;
using Boo.Lang.Compiler.Ast;

namespace Boo.Lang.Compiler
{
    public class CompilerContext
    {
    }

    public abstract class LexicalInfoPreservingGeneratorMacro
    {
        protected LexicalInfoPreservingGeneratorMacro()
        {
        }

        protected LexicalInfoPreservingGeneratorMacro(CompilerContext context)
        {
        }

        /// <summary>What the compiler calls for each invocation of the macro.</summary>
        public IEnumerable<Node> ExpandGenerator(MacroStatement macro)
        {
            return ExpandGeneratorImpl(macro);
        }

        protected abstract IEnumerable<Node> ExpandGeneratorImpl(MacroStatement macro);

        protected abstract Statement ExpandImpl(MacroStatement macro);
    }
}
