using System;
using System.Linq;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers;
using Encore.DataContainers.Prescription;
using EncoreLite.DataContainers.Archive;
using EncoreLite.DataContainers.Prescription;

namespace EncoreLite.DAL
{
    /// <summary>
    /// Reads the device prescriptions of the current patient.
    /// </summary>
    public class DeviceRxDataAccess : IDeviceRxDataAccess
    {
        /// <summary>
        /// Gets the current patient's device prescription in force at a time: the latest at or before it.
        /// </summary>
        /// <param name="date">The time.</param>
        /// <param name="patientId">The patient id of the reports; the current patient is read.</param>
        /// <returns>The prescription, or null when there is none.</returns>
        public DeviceRxData LoadDevicePrescriptionSettingsByDate(DateTime date, int patientId)
        {
            Patient patient = PatientList.Factory().CurrentPatient;
            if (patient == null)
            {
                return null;
            }
            DevicePrescriptionData prescription = patient.GetInteractionsByType(InteractionTypes.Device_Prescription).Keys
                .Select(interactionGuid => patient.GetInteractionManager(interactionGuid) as DeviceRxInteraction)
                .Where(manager => manager != null && manager.Data.InteractionTime <= date)
                .Select(manager => manager.Data)
                .OrderBy(data => data.InteractionTime)
                .LastOrDefault();
            if (prescription == null)
            {
                return null;
            }
            return new DeviceRxData
            {
                InteractionGuid = prescription.InteractionGUID,
                InteractionTime = prescription.InteractionTime,
                SerialNumber = prescription.SerialNumber,
                ModelNumber = prescription.ModelNumber
            };
        }
    }
}
