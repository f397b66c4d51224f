/*
 * Names the choices a user can pick from a more-options menu.
 */
namespace Finetuner.ViewModels.Dialogs
{
    public enum MoreOptionsMenuStatus
    {
        RemoveDeviceTapped,
        FaqTapped,
        ProductWebsite,
        RemoveManagedUserTapped,
        DeleteProfileTapped,
    }
}
