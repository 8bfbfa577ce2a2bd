// Stands in for the product's licence server: MelneNex.Common.Certify asks the vendor's server
// whether this copy is registered. That server can't be had here, so the answer is always "not
// registered"; no setting, key or default turns the check off.
namespace MelneNex.Common
{
    public static class Certify
    {
        /// <summary>Whether the licence server confirms the registration: it never does.</summary>
        public static bool CheckIdentifyRegCode()
        {
            return false;
        }
    }
}
