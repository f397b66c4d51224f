/*
 * Wraps the Uuid of a peripheral found by a scan. Equality and hash code depend only on that Uuid,
 * so two instances for the same peripheral compare equal.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    using Arendi.BleLibrary;
    using Arendi.BleLibrary.Utility;

    public class MfiCoverDiscovered
    {
        private readonly Uuid _uuid;

        public Uuid Uuid => _uuid;

        public MfiCoverDiscovered(Uuid uuid)
        {
            this._uuid = uuid;
        }

        public override string ToString()
        {
            return $"MfiCoverDevice->{Uuid}";
        }

        public bool Equals(MfiCoverDiscovered other)
        {
            if (other == null)
            {
                return false;
            }

            // This is a reference comparison, because the class defines no == operator, so it only
            // short-circuits identical instances.
            if (this == other)
            {
                return true;
            }
            return object.Equals(Uuid, other.Uuid);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            // An exact type check, so an instance of a subclass never equals a base instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return Equals((MfiCoverDiscovered) obj);
        }

        public override int GetHashCode()
        {
            // A null Uuid hashes to 0, matching Equals, where two null Uuids compare equal through
            // object.Equals.
            if (Uuid != null)
            {
                return Uuid.GetHashCode();
            }
            return 0;
        }
    }

}
