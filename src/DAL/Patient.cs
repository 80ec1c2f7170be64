using System;
using System.Collections.Generic;
using System.Linq;
using Encore.DataContainers;
using EncoreLite.DataContainers;
using ReportAddress = Philips.Respironics.ActiveReports.DataContainers.Address;
using ReportPatient = Philips.Respironics.ActiveReports.DataContainers.Patient;
using PatientDemographics = Philips.Respironics.ActiveReports.DataContainers.PatientDemographics;

namespace EncoreLite.DAL
{
    /// <summary>
    /// A patient with its interactions and the managers of those interactions.
    /// </summary>
    public class Patient
    {
        private readonly Dictionary<Guid, IInteractionManager> _managers = new Dictionary<Guid, IInteractionManager>();

        /// <summary>
        /// Gets or sets the data of the patient.
        /// </summary>
        public PatientData Data { get; set; } = new PatientData();

        /// <summary>
        /// Adds an interaction, or replaces the one with the same GUID.
        /// </summary>
        /// <param name="summary">The summary of the interaction.</param>
        /// <param name="manager">The manager of the interaction.</param>
        public void AddInteraction(IInteractionSummary summary, IInteractionManager manager)
        {
            Data.Interactions[summary.InteractionGuid] = summary;
            _managers[summary.InteractionGuid] = manager;
        }

        /// <summary>
        /// Gets the summaries of the interactions of one type.
        /// </summary>
        /// <param name="interactionType">The interaction type.</param>
        /// <returns>The summaries by interaction GUID.</returns>
        public IDictionary<Guid, IInteractionSummary> GetInteractionsByType(InteractionTypes interactionType)
        {
            return Data.Interactions.Where(kvp => kvp.Value.InteractionType == interactionType).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        /// <summary>
        /// Gets the manager of an interaction.
        /// </summary>
        /// <param name="interactionGuid">The GUID of the interaction.</param>
        /// <returns>The manager, or null when the patient has no such interaction.</returns>
        public IInteractionManager GetInteractionManager(Guid interactionGuid)
        {
            _managers.TryGetValue(interactionGuid, out IInteractionManager manager);
            return manager;
        }

        /// <summary>
        /// Gets the summary of the latest interaction of one type.
        /// </summary>
        /// <param name="interactionType">The interaction type.</param>
        /// <returns>The summary with the latest interaction time, or null when there is none.</returns>
        public IInteractionSummary GetLastInteractionByType(InteractionTypes interactionType)
        {
            return Data.Interactions.Values.Where(summary => summary.InteractionType == interactionType).OrderBy(summary => summary.InteractionTime).LastOrDefault();
        }

        /// <summary>
        /// Gets the downloads whose raw therapy data overlaps a range.
        /// </summary>
        /// <param name="startDate">The start of the range.</param>
        /// <param name="endDate">The end of the range.</param>
        /// <returns>The summaries of the downloads.</returns>
        public IList<DeviceDownloadSummary> GetDownloads(DateTime startDate, DateTime endDate)
        {
            return Data.Interactions.Values.OfType<DeviceDownloadSummary>().Where(download => download.RawTherapyStartDate <= endDate && download.RawTherapyEndDate >= startDate).ToList();
        }

        /// <summary>
        /// Removes an interaction and its manager.
        /// </summary>
        /// <param name="interactionGuid">The GUID of the interaction.</param>
        public void DeleteInteraction(Guid interactionGuid)
        {
            Data.Interactions.Remove(interactionGuid);
            _managers.Remove(interactionGuid);
        }

        /// <summary>
        /// Gets the time the patient was created.
        /// </summary>
        /// <returns>The creation time.</returns>
        public DateTime GetCreationDate()
        {
            return Data.CreatedTime;
        }

        /// <summary>
        /// Gets the time the patient was last updated.
        /// </summary>
        /// <returns>The update time.</returns>
        public DateTime GetLastModifiedDate()
        {
            return Data.UpdatedTime;
        }

        /// <summary>
        /// Converts the demographics for the therapy reports.
        /// </summary>
        /// <returns>The report demographics.</returns>
        public PatientDemographics ConvertPatientDemographics()
        {
            return new PatientDemographics { LsValue = Data.Demographics.LSValue };
        }

        /// <summary>
        /// Converts the patient to the patient of the reports, with its names and address.
        /// </summary>
        /// <returns>The report patient.</returns>
        public ReportPatient ConvertToActiveReportsPatient()
        {
            PatientDemographicsData demographics = Data.Demographics;
            return new ReportPatient
            {
                FirstName = demographics.FirstName,
                LastName = demographics.LastName,
                PatientAddress = new ReportAddress
                {
                    Street1 = demographics.Address.Street1,
                    Street2 = demographics.Address.Street2,
                    City = demographics.Address.City,
                    State = demographics.Address.State,
                    PostalCode = demographics.Address.PostalCode,
                    Country = demographics.Address.Country
                }
            };
        }
    }
}
