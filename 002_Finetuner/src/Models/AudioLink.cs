/*
 * Holds an audio link's id, display name, endpoint and owner name; each setter hands its backing
 * field by reference to the inherited SetField.
 */
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Finetuner.Models
{
    public class AudioLink : BaseModel
    {
        string id;
        public string Id
        {
            get => id;
            set => SetField(ref id, value);
        }

        string displayName;
        public string DisplayName
        {
            get => displayName;
            set => SetField(ref displayName, value);
        }

        /// <summary>
        /// Typed as the IEndpoint interface, so any implementation of it can be assigned.
        /// </summary>
        IEndpoint endpoint;
        public IEndpoint Endpoint
        {
            get => endpoint;
            set => SetField(ref endpoint, value);
        }

        string ownerName;
        public string OwnerName
        {
            get => ownerName;
            set => SetField(ref ownerName, value);
        }
    }
}
