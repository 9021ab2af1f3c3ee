using System.Security.Principal;

namespace Bradeto
{
    public static class WindowsUser
    {
        /// <summary>
        /// True when the current user is in the built-in Administrators role, so an elevated
        /// action needs no further consent.
        /// </summary>
        public static bool HasAdministrativeRights
        {
            get
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
