using System;
using System.Collections.Generic;

namespace EncoreLite.DAL
{
    /// <summary>
    /// The patients, by patient GUID, and the patient currently selected.
    /// </summary>
    public class PatientList : DataSingleton<PatientList>
    {
        /// <summary>
        /// Gets the patients by patient GUID.
        /// </summary>
        public Dictionary<Guid, Patient> Patients { get; } = new Dictionary<Guid, Patient>();

        /// <summary>
        /// Gets the patient currently selected, or null when none is.
        /// </summary>
        public Patient CurrentPatient { get; private set; }

        /// <summary>
        /// Selects a patient; an unknown GUID selects none.
        /// </summary>
        /// <param name="patientGuid">The GUID of the patient.</param>
        public void SetCurrentPatient(Guid patientGuid)
        {
            Patients.TryGetValue(patientGuid, out Patient patient);
            CurrentPatient = patient;
        }
    }
}
