/*
 * Holds one company customer's company details as plain get/set properties with no logic, and
 * [Serializable] lets runtime serialization copy it whole.
 */
using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// The company details of a company customer (HL_ClientCompany, one row per ClientID).
    /// StatusInField, CompanySize and ManagementForms hold data dictionary values.
    /// </summary>
    [Serializable]
    public class ClientCompany
    {
        /// <summary>
        /// CompanyID is the row's own key, separate from ClientID.
        /// </summary>
        public int CompanyID { get; set; }
        /// <summary>
        /// Ties the row to its Client through that class's ClientID.
        /// </summary>
        public int ClientID { get; set; }
        public string CompanyName { get; set; }
        public string Country { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
        public string Districts { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Homepage { get; set; }
        public string BankOfDeposit { get; set; }
        public string BankAccount { get; set; }
        public string TaxNum { get; set; }
        public string StatusInField { get; set; }
        public string CompanySize { get; set; }
        public string BusinessScope { get; set; }
        /// <summary>
        /// AnnualSales and RegisteredCapital are kept as text rather than numbers, so any
        /// arithmetic on them needs a conversion first.
        /// </summary>
        public string AnnualSales { get; set; }
        public string ManagementForms { get; set; }
        public string RegisteredCapital { get; set; }
        public string CompanyIntro { get; set; }
        public string CompanyPic { get; set; }
    }
}
