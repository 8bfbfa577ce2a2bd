namespace MelneNex.Common
{
    /// <summary>The site's own named numbers.</summary>
    public static class MyEnums
    {
        /// <summary>
        /// Back-office rights by name (numbers of HL_AdminGroup.AdminPower). The member groups'
        /// pages share one right, the one their list (Admin_Group.aspx) checks.
        /// </summary>
        public static class AdminPower
        {
            public const int View = 28;
            public const int UserGroupEdit = 28;
        }
    }
}
