/*
 * An immutable endpoint holding a display name and unique address as given. Equals is not
 * overridden, so two instances with the same address are not equal.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    public class Endpoint : IEndpoint
    {
        private readonly string _displayName;
        private readonly string _uniqueAddress;

        public string DisplayName { get { return this._displayName; } }
        public string UniqueAddress { get { return this._uniqueAddress; } }

        public Endpoint(string displayName, string uniqueAddress)
        {
            this._displayName = displayName;
            this._uniqueAddress = uniqueAddress;
        }
    }
}
