/*
 * Remembers the last recorded Role for each guardian Id so callers can tell whether a current role
 * differs from it. An Id with no recorded role always counts as changed. Adding a role overwrites
 * the earlier one, and removing or clearing forgets it.
 */
using System.Collections.Generic;
using Finetuner.Models;

namespace Finetuner.ViewModels.User
{
    public class GuardiansRoleTracker
    {
        readonly IDictionary<long, Role> guardianIdToRoleMap = new Dictionary<long, Role>();

        public void AddGuardianRole(long guardianId, Role role) {
            guardianIdToRoleMap[guardianId] = role;
        }
        
        public void RemoveGuardianRole(long guardianId) {
            guardianIdToRoleMap.Remove(guardianId);
        }

        public void ClearGuardiansRoles() {
            guardianIdToRoleMap.Clear();
        }

        public bool DidGuardianRoleChange(long guardianId, Role currentRole) {
            if (!guardianIdToRoleMap.TryGetValue(guardianId, out var lastRole)) {
                return true;
            }
            
            return currentRole != lastRole;
        }
    }
}
