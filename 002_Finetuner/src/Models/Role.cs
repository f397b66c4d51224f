/*
 * User roles; Administrator comes first, so it is the zero value and the default of an unset Role.
 */
namespace Finetuner.Models
{
    public enum Role
    {
        Administrator,
        Controller,
        Observer,
        Managed
    }
}
