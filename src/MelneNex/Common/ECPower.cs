namespace MelneNex.Common
{
    /// <summary>Administrator rights (HL_AdminGroup.AdminPower numbers) named by purpose.</summary>
    public static class ECPower
    {
        /// <summary>Install and manage template projects (as on the template project page's set-default).</summary>
        public const int PBTemP = 45;
    }
}
