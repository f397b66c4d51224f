/*
 * One grant held by a user toward another: UserId names the counterpart, Role summarizes the
 * grant, and PermissionCodes lists the backend codes, starting empty. FinetunerUser creates these
 * in pairs, one on each side of a relation.
 */
using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.Common;

namespace Finetuner.Models
{
    public class Permission : BaseDataObject
    {
        private long userId;
        private Role role;

        public long UserId
        {
            get => userId;
            set => SetObservableProperty(ref userId, value, nameof(UserId));
        }

        public Role Role
        {
            get => role;
            set => SetObservableProperty(ref role, value, nameof(Role));
        }

        public IList<PermissionCode> PermissionCodes { get; set; } = new List<PermissionCode>();

        public Permission()
        {
        }
    }
}
