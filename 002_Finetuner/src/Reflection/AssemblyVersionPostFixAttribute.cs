/*
 * Defines an assembly-only, non-inherited attribute that carries one postfix string, set through
 * its constructor and read-only afterwards.
 */
using System;

namespace Finetuner.Reflection
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public class AssemblyVersionPostFixAttribute : Attribute
    {
        public AssemblyVersionPostFixAttribute(string postFix)
        {
            PostFix = postFix;
        }

        public string PostFix { get; }
    }
}
