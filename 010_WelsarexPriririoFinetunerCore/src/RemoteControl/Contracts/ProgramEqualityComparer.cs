/*
 * Treats two programs as equal when their Numbers match, and treats two nulls as equal.
 */
using System.Collections.Generic;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    internal class ProgramEqualityComparer : IEqualityComparer<Program>
    {
        public bool Equals(Program x, Program y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Number == y.Number;
        }

        public int GetHashCode(Program obj)
        {
            // Every program hashes to 0, which stays consistent with Equals, so hash-based sets
            // compare programs by Equals alone.
            return 0;
        }
    }
}
