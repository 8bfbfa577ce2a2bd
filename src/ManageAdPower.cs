/// <summary>
/// Administrator rights over the ads (numbers in HL_AdminGroup.AdminPower); the ad list checks
/// 14 to delete and 15 to approve, the zone script editor checks them by name.
/// </summary>
public enum ManageAdPower
{
    Delete = 14,
    Modify = 15
}
