using System;
using System.Collections.Generic;
using Encore.DataContainers;

namespace EncoreLite.DataContainers
{
    /// <summary>
    /// The types of therapy report.
    /// </summary>
    public enum TherapyReportType
    {
        /// <summary>The full therapy report.</summary>
        Full,
        /// <summary>The standard therapy report.</summary>
        Standard,
        /// <summary>The abbreviated therapy report.</summary>
        Abbreviated,
        /// <summary>The compliance report.</summary>
        Compliance,
        /// <summary>The waveform report of one day.</summary>
        Waveform
    }

    /// <summary>
    /// A postal address.
    /// </summary>
    public class AddressData
    {
        /// <summary>
        /// Gets or sets the first street line.
        /// </summary>
        public string Street1 { get; set; }

        /// <summary>
        /// Gets or sets the second street line.
        /// </summary>
        public string Street2 { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the postal code.
        /// </summary>
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        public string Country { get; set; }
    }

    /// <summary>
    /// The demographics of a patient.
    /// </summary>
    public class PatientDemographicsData
    {
        /// <summary>
        /// Gets or sets the facility's id of the patient.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the e-mail address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the home phone.
        /// </summary>
        public string HomePhone { get; set; }

        /// <summary>
        /// Gets or sets the work phone.
        /// </summary>
        public string WorkPhone { get; set; }

        /// <summary>
        /// Gets or sets the cell phone.
        /// </summary>
        public string CellPhone { get; set; }

        /// <summary>
        /// Gets or sets the GUID of the referring physician.
        /// </summary>
        public Guid PhysicianGuid { get; set; }

        /// <summary>
        /// Gets or sets the patient's LS percent; zero or less means not set.
        /// </summary>
        public int LSValue { get; set; }

        /// <summary>
        /// Gets or sets the patient's histogram choice: 0 off, above 0 on, below 0 not set.
        /// </summary>
        public int IncludeHistogram { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public AddressData Address { get; set; } = new AddressData();
    }

    /// <summary>
    /// The data of a patient.
    /// </summary>
    public class PatientData
    {
        /// <summary>
        /// Gets or sets the GUID of the patient.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the demographics.
        /// </summary>
        public PatientDemographicsData Demographics { get; set; } = new PatientDemographicsData();

        /// <summary>
        /// Gets the summaries of the patient's interactions by interaction GUID.
        /// </summary>
        public Dictionary<Guid, IInteractionSummary> Interactions { get; } = new Dictionary<Guid, IInteractionSummary>();

        /// <summary>
        /// Gets or sets the time the patient was created.
        /// </summary>
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// Gets or sets the time the patient was last updated.
        /// </summary>
        public DateTime UpdatedTime { get; set; }
    }

    /// <summary>
    /// A physician.
    /// </summary>
    public class PhysicianData
    {
        /// <summary>
        /// Gets or sets the GUID of the physician.
        /// </summary>
        public Guid PhysicianGuid { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public AddressData Address { get; set; } = new AddressData();

        /// <summary>
        /// Gets or sets the e-mail address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the fax.
        /// </summary>
        public string Fax { get; set; }

        /// <summary>
        /// Gets or sets the group practice.
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets the hospital affiliation.
        /// </summary>
        public string Affiliation { get; set; }

        /// <summary>
        /// Gets or sets the id of the specialty.
        /// </summary>
        public int SpecialtyId { get; set; }

        /// <summary>
        /// Gets or sets the unique physician id.
        /// </summary>
        public string UPin { get; set; }

        /// <summary>
        /// Gets or sets the web address.
        /// </summary>
        public string Url { get; set; }
    }

    /// <summary>
    /// The user preferences that the reports and the export read.
    /// </summary>
    public class SettingsData
    {
        /// <summary>
        /// Gets or sets the office address.
        /// </summary>
        public AddressData Address { get; set; } = new AddressData();

        /// <summary>
        /// Gets or sets the LS percent used when the patient has none.
        /// </summary>
        public int LSValue { get; set; }

        /// <summary>
        /// Gets or sets whether reports include the histogram when the patient has no choice: above 0 on.
        /// </summary>
        public int IncludeHistogram { get; set; }

        /// <summary>
        /// Gets or sets the unit of pressure shown on reports.
        /// </summary>
        public UnitOfPressure UnitOfPressure { get; set; }

        /// <summary>
        /// Gets or sets the leak shown on reports.
        /// </summary>
        public LeakDisplayed LeakDisplayed { get; set; }

        /// <summary>
        /// Gets or sets whether therapy reports show the device settings.
        /// </summary>
        public bool ShowDeviceSettingsOnTherpayReports { get; set; } = true;
    }
}
