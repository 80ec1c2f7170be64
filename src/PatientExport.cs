/*
 * Writes one patient's record to a file as a fixed sequence of binary-serialized objects. A
 * version string comes first, then one list or object per section, in the order SavePatientExport
 * calls its private Save methods. SavePatientExport loads the patient and opens the stream and
 * formatter into fields that every Save method writes to. It stops at the first step that returns
 * false or throws. Some sections are built from the patient's interactions and others are written
 * as empty lists. SaveDevicePrescriptions and SaveDownloads also gather device serial numbers that
 * SaveDeviceStatus reads later, so those two must run before it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Encore.DataContainers;
using Encore.Exception;
using Encore.Logger;
using Encore.EDI.DataContainers.Types.DeviceData;
using EncoreLite.DAL;
using EncoreLite.DataContainers;
using EncoreLite.DataContainers.ListManagement;
using EncoreLite.DataContainers.Archive;
using EncorePro.DAL.Interface.DataContainers.Office;
using EncorePro.DAL.Interface.DataContainers.People;
using EncorePro.DAL.Interface.DataContainers.Prescription;
using EncorePro.DAL.Interface.DataContainers.Interaction;
using EncorePro.DAL.Interface.DataContainers.ListManagement;
using EncorePro.DAL.Interface.DataContainers.InsuranceProvider;
using EncorePro.DAL.Interface.DataContainers;
using EncorePro.DAL.Interface.DataContainers.Reminder;

namespace EncoreLite.BL
{
    /// <summary>
    /// Keeps the per-export state in fields: target path, loaded patient, open stream, formatter,
    /// running result and collected serial numbers. Because of that, an instance runs one export at
    /// a time. The clinician identity given to the constructor goes into the clinician section and
    /// is passed into the demographics conversion and every equipment and device prescription.
    /// </summary>
    public class PatientExport
    {
        #region Member_Variables

        // stores the file name and path to the exported database.
        private string _filePath;

        // The patient information to export
        private Patient _patient;

        // Stream to write patient information to
        private FileStream _fileStream;

        // Serializer used to save the patient to the stream.
        private BinaryFormatter _binaryFormatter;

        /// <summary>
        /// Result of the Patient export operation
        /// </summary>
        private ExportResults _exportResult = ExportResults.Success;
        
        // Holds GUID for clinician.
        Guid _clinicianGUID;
        // Holds firstname for clinician.
        string _clinicianFirstName;

        // Holds lastname for clinician.
        string _clinicianLastName;

        // Holds serial numbers related to downloads and device prescription of a patient
        IList<string> _serialNumbersRelatedToPatient; 

        #endregion Member_Variables

        #region Constructors and Initializers
        /// <summary>
        /// Creates a new PatientExport object.
        /// </summary>
        /// <param name="clinicianGUID">ClinicianGUID guid of the clinician who starts export</param>
        /// <param name="clinicianFirstName">ClinicianFirstName of the clinician who starts export</param>
        /// <param name="clinicianLastName">clinicianLastName of the clinician who starts export</param>
        public PatientExport(Guid clinicianGUID, string clinicianFirstName, string clinicianLastName)
        {
            // The clinician values stay for the instance's lifetime and are reused by every export
            // it runs; SaveClinicians writes them as the only clinician entry.
            _clinicianGUID = clinicianGUID;
            _clinicianFirstName = clinicianFirstName;
            _clinicianLastName = clinicianLastName;
            // SaveDevicePrescriptions and SaveDownloads build this list for one export;
            // SavePatientExport clears it at the start of each export.
            _serialNumbersRelatedToPatient = new List<string>();
        }

        #endregion Constructors and Initializers

        #region Versions
        /// <summary>
        /// EXPORT_VERSION: version that the exported file; should go with deserializer if the version is changed
        /// 2.2 - added Equipment Prescriptions and Device Prescriptions
        /// 2.3 - added Reminder Interactions
        /// 2.4 - added FOSQ Interactions
        /// 2.5 - added ESS Interactions
        /// 2.6 - added Patient Contacts
        /// 2.7 - added Patient Downloads
        /// 2.7.1 - added Patient Notes to NoteDT
        /// 2.8 - added ShortFOSQ
        /// 2.9 - added ComplianceVIC
        /// 2.10 - modified demographics to include UpdatedTime and changed prescriptions to include Apod mode and Device Display Language
        /// 2.11 - modified access level icons
        /// 2.12 - added device status sharing
        /// 2.13 - modified contact key used by activation code
        /// </summary>
        private const string EXPORT_VERSION = "2.13";

        #endregion Versions

        #region Methods

        /// <summary>
        /// Exports the data of a patient to a file.
        /// </summary>
        /// <param name="filePath">Path to export the patient to.</param>
        /// <param name="patientGUID">The guid of the patient being exported.</param>
        /// <returns>result of the Patient export operation</returns>
        public EncorePro.DAL.Interface.DataContainers.ExportResults SavePatientExport(string filePath, Guid patientGUID)
        {
            // An exception thrown by any step lands in the catch below and makes the result Fail,
            // while a step returning false ends the export early with Fail. Either way the finally
            // block closes the stream, so after a stop the file holds only the sections written up
            // to that point.
            try
            {
                // The path is kept only for the duration of this call; the finally block resets it
                // to an empty string.
                _filePath = filePath;
                _serialNumbersRelatedToPatient.Clear();
                // Reset so that a Warning or Fail left from an earlier export on this instance
                // does not carry into this one. Later, only the retrieval catches in
                // SaveEquipmentPrescriptions, SaveDevicePrescriptions and SaveDownloads lower it
                // to Warning without stopping the export.
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Success;

                // Get the patient being archived
                var patientList = PatientList.Factory();
                // The patient is selected by GUID on the list and then read back as
                // CurrentPatient. Every later step reads _patient, so this must happen before any
                // Save method runs.
                patientList.SetCurrentPatient(patientGUID);
                _patient = patientList.CurrentPatient;

                // Create truncates an older file at this path, so no old bytes stay past the end
                // of a shorter export.
                _fileStream = new FileStream(_filePath, FileMode.Create);
                // A new formatter per export. Every Save method writes through this one instance
                // to _fileStream with one Serialize call per section, which is why the order of
                // the calls below is the layout of the file.
                _binaryFormatter = new BinaryFormatter();

                #region SAVE EXPORT VERSION
                // The version string is always the first object in the file, ahead of every data
                // section.
                if (!SaveExportVersion())
                {
                    // The step's name is logged so the log shows which section stopped the export.
                    Encore.Logger.Log.LogInfo("FailToExport (SaveExportVersion)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE OFFICES
                // Each step from here appends its section after the previous one. On false the
                // method returns Fail at once, and the finally block still runs and closes the
                // stream.
                if (!SaveSleepLabs())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveSleepLabs)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE PHYSICIANS
                // The physician section depends on _patient's demographics and interactions, so
                // the patient must already be loaded.
                if (!SavePhysicians())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SavePhysicians)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE CLINICIANS
                // The clinician section is built only from the constructor's values, not from the
                // patient.
                if (!SaveClinicians())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveClinicians)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE INSURANCE PROVIDERS
                if (!SaveInsuranceProviders())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveInsuranceProviders)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE EQUIPMENTS
                // Equipment entries come from the patient's humidifier, mask and accessory
                // prescriptions.
                if (!SaveEquipments())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveEquipments)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE PATIENT
                // SavePatientDemographics is the only step here that can return false, which
                // happens when no demographics convert. Every other step either returns true or
                // throws.
                if (!SavePatientDemographics())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SavePatientDemographics)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE REMINDERS
                if (!SaveReminders())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveReminders)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE INACTIVE DAY DATE
                if (!SaveInActiveDayDate())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveInActiveDayDate)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE EQUIPMENT PRESCRIPTIONS
                // This step and the two after it that read interactions turn retrieval errors into
                // a Warning instead of stopping. Write errors still throw.
                if (!SaveEquipmentPrescriptions())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveEquipmentPrescriptions)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE DEVICE PRESCRIPTIONS
                // SaveDevicePrescriptions and SaveDownloads fill _serialNumbersRelatedToPatient,
                // and SaveDeviceStatus at the end reads that list. Moving SaveDeviceStatus before
                // both of them would write an empty status list, because the list is cleared at
                // the start of each export.
                if (!SaveDevicePrescriptions())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveDevicePrescriptions)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE REMINDER INTERACTIONS
                if (!SaveReminderInteractions())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveReminderInteractions)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE FOSQ INTERACTIONS
                if (!SaveFOSQInteractions())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveFOSQInteractions)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE ESS INTERACTIONS
                if (!SaveESSInteractions())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveESSInteractions)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE PATIENT CONTACTS
                if (!SavePatientContacts())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SavePatientContacts)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE DOWNLOADS
                // Downloads add to the same serial number list as device prescriptions, so this
                // must also precede SaveDeviceStatus.
                if (!SaveDownloads())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveDownloads)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE PHONE IN COMPLIANCE
                if (!SavePhoneInCompliance())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SavePhoneInCompliance)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE NOTES DATA
                if (!SaveNotes())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveNotes)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE ShortFOSQ INTERACTIONS
                if (!SaveShortFOSQInteractions())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveShortFOSQInteractions)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE ComplianceVIC INTERACTIONS
                if (!SaveComplianceVIC())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveComplianceVIC)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE PRIVATE LABEL DEVICES
                // SavePrivateLabelDevices logs and swallows its own write error and still returns
                // true, so this branch is never taken because of it.
                if (!SavePrivateLabelDevices())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SavePrivateLabelDevices)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

                #region SAVE DEVICE STATUS
                // The last section. It turns the serial numbers gathered by the prescription and
                // download steps into device status entries.
                if (!SaveDeviceStatus())
                {
                    Encore.Logger.Log.LogInfo("FailToExport (SaveDeviceStatus)", MethodBase.GetCurrentMethod().DeclaringType);
                    return EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                }
                #endregion

            }//end try
            catch (Exception exception)
            {
                // Reached when any step throws, including the EncoreNetException from
                // SaveExportVersion and the rethrows from the other steps' catches. The full
                // exception text, including its stack trace, is concatenated into the error
                // message.
                Object myMessage = "An error occurred while exporting patient. " + exception;
                Encore.Logger.Log.LogError(myMessage, MethodBase.GetCurrentMethod().DeclaringType);
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
            }
            finally
            {
                // _fileStream is still null here if loading the patient or opening the file threw
                // before the stream existed. Closing also flushes whatever the formatter wrote.
                if (_fileStream != null)
                {
                    _fileStream.Close();
                }
                // The per-export fields are cleared so the next call starts fresh. _patient and
                // the serial number list keep their values until the next export overwrites and
                // clears them.
                _fileStream = null;
                _binaryFormatter = null;
                _filePath = String.Empty;
            }
            // Success unless a step set Warning or the catch set Fail. The early returns of Fail
            // above leave through the finally block without reaching this line.
            return _exportResult;
        }

        /// <summary>
        /// Saves the version of the export file to the file
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveExportVersion()
        {
            try
            {
                // The version is serialized as a plain string object before anything else.
                _binaryFormatter.Serialize(this._fileStream, EXPORT_VERSION);
                return true;
            }
            catch (Exception exception)
            {
                // The result is marked Fail before the exception is wrapped and thrown.
                // SavePatientExport's catch then logs it, so this method returns true or throws
                // and never returns false.
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                throw new EncoreNetException("Unable to save version number", exception);
            }
        }

        /// <summary>
        /// Save sleep labs into .encore file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveSleepLabs()
        {
            // The office section is always an empty list of OfficeDT.
            IList<OfficeDT> sleepLabs = null;
            try
            {
                // The inner try guards only the list creation; a failure there is rethrown as
                // EncoreNetException with a database message.
                try
                {
                    // SET OFFICE TO EMPTY DTO.
                    sleepLabs = new List<OfficeDT>();
                }
                catch (Exception exception)
                {
                    throw (new EncoreNetException("Unable to retrieve sleep labs for patient from the database.",
                                                    exception));
                }

                #region SAVE OFFICES
                // WRITE TO STREAM USING SERIALIZER.
                _binaryFormatter.Serialize(_fileStream, sleepLabs);
                #endregion

            }//end try
            catch (Exception exception)
            {
                // Both an inner failure and a write failure land here. The result is marked Fail
                // and the exception is rethrown to SavePatientExport, which sets Fail again and
                // stops.
                Object myMessage = "An error occurred while exporting patient offices.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                throw;
            }
            return true;
        }

        /// <summary>
        /// Saves the physicians data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns> 
        private bool SavePhysicians()
        {
            // Collects at most one entry per physician GUID. The demographics physician comes
            // first, then each new prescriber of humidifier, mask and accessory prescriptions, in
            // the order the interactions enumerate. Example: demographics physician A, a mask
            // prescribed by A and a humidifier prescribed by B yield [A, B]. A is skipped the
            // second time because its GUID is already recorded.
            IList<PhysicianDT> physicians = new List<PhysicianDT>();
            try
            {
                try
                {
                    // The GUIDs already added. The prescriber check below uses this list to skip
                    // known physicians before looking them up or converting them again.
                    IList<Guid> physiciansGuidList = new List<Guid>();
                    PhysicianList physicianList = PhysicianList.Factory();

                    //**********************************
                    //Physician retrieval for Demographics
                    //**********************************
                    // An empty GUID means no referring physician is set, so nothing is looked up.
                    if (_patient.Data.Demographics.PhysicianGuid != Guid.Empty)
                    {
                        // A GUID missing from the physician dictionary leaves myPhysician null, so
                        // an unknown referring physician is dropped instead of failing the export.
                        physicianList.Physicians.TryGetValue(_patient.Data.Demographics.PhysicianGuid, out var myPhysician);
                        if (null != myPhysician)
                        {
                            PhysicianDT phyDT = DataContainerConverter.ConvertPhysicianToExport(myPhysician);
                            physicians.Add(phyDT);
                            physiciansGuidList.Add(_patient.Data.Demographics.PhysicianGuid);
                        }
                    }
                    //**********************************
                    //Physician retrieval for prescription based interactions
                    //**********************************
                    foreach (KeyValuePair<Guid, IInteractionSummary> kvpInteraction in this._patient.Data.Interactions)
                    {
                        // Stays empty for any interaction type other than the three equipment
                        // prescriptions, or when the summary is not of the expected class, so
                        // those interactions add nothing.
                        Guid prescribedBy = Guid.Empty;
                        switch (kvpInteraction.Value.InteractionType)
                        {
                            case InteractionTypes.Humidifier_Prescription:
                                if (kvpInteraction.Value is HumidifierRxSummary humidifierRXSummary)
                                {
                                    prescribedBy = humidifierRXSummary.PrescribedBy;
                                }
                                break;
                            case InteractionTypes.Mask_Prescription:
                                if (kvpInteraction.Value is MaskRxSummary maskRXSummary)
                                {
                                    prescribedBy = maskRXSummary.PrescribedBy;
                                }
                                break;
                            case InteractionTypes.Accessory_Prescription:
                                if (kvpInteraction.Value is AccessoryRxSummary accessoryRXSummary)
                                {
                                    prescribedBy = accessoryRXSummary.PrescribedBy;
                                }
                                break;
                        }
                        // Skips empty GUIDs, physicians already collected and GUIDs absent from
                        // the dictionary. Because of the short-circuit order, TryGetValue runs
                        // only for new, non-empty GUIDs.
                        if (prescribedBy != Guid.Empty && !physiciansGuidList.Contains(prescribedBy)
                            && physicianList.Physicians.TryGetValue(prescribedBy, out var myPhysician) && null != myPhysician)
                        {
                            PhysicianDT phyDT = DataContainerConverter.ConvertPhysicianToExport(myPhysician);
                            // A second guard on the converted entry itself. Only when the entry is
                            // added is its GUID recorded.
                            if (!physicians.Contains(phyDT))
                            {
                                physicians.Add(phyDT);
                                physiciansGuidList.Add(prescribedBy);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Retrieval errors are logged and rethrown to the outer catch, which marks the
                    // export Fail. Unlike the prescription and download steps, a physician lookup
                    // error is not downgraded to a Warning.
                    Object myMessage = "An error occurred while retrieving physicians.";
                    Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                    Log.LogDebug(myMessage, exception, myType);
                    throw;
                }

                #region SAVE PHYSICIANS
                _binaryFormatter.Serialize(this._fileStream, physicians);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting physicians data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                // A write failure marks the result Fail before the rethrow. SavePatientExport sets
                // Fail in its own catch either way.
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                throw;
            }
            finally
            {
                physicians = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the clinicians data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveClinicians()
        {
            // The clinician section holds exactly one entry, built from the constructor's GUID and
            // names.
            IList<ClinicianDT> clinicians = null;
            try
            {
                try
                {
                    clinicians = new List<ClinicianDT>();
                    clinicians.Add(DataContainerConverter.ConvertClinicianToExport(_clinicianGUID, _clinicianFirstName, _clinicianLastName));
                }
                catch (Exception exception)
                {
                    Object myMessage = "An error occurred while retrieving clinicians.";
                    Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                    Log.LogDebug(myMessage, exception, myType);
                    // A conversion error is logged and rethrown; the outer catch then marks the
                    // export Fail.
                    throw;
                }

                #region SAVE CLINICIANS
                _binaryFormatter.Serialize(this._fileStream, clinicians);
                #endregion

            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting patient clinicians.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                throw;
            }
            return true;
        }

        /// <summary>
        /// Saves the Insurance Provider data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveInsuranceProviders()
        {
            // Always written as an empty list, so this section's position in the file sequence is
            // still filled.
            IList<InsuranceProviderDT> insuranceProviders = new List<InsuranceProviderDT>();
            try
            {
                #region SAVE Insurance Providers
                _binaryFormatter.Serialize(this._fileStream, insuranceProviders);
                #endregion

            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting InsuranceProvider data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                // Unlike several later steps, a write failure here marks the result Fail before
                // rethrowing.
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                throw;
            }
            finally
            {
                insuranceProviders = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the equipment data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveEquipments()
        {
            // Adds one entry per humidifier, mask or accessory prescription whose model resolves
            // to catalog data with a non-empty EquipmentGuid. Entries are not merged, so two mask
            // prescriptions for the same model give two Mask entries with the same description.
            IList<EquipmentDT> equipments = new List<EquipmentDT>();
            try
            {
                try
                {
                    foreach (KeyValuePair<Guid, IInteractionSummary> kvpInteraction in this._patient.Data.Interactions)
                    {
                        // A fresh object is made for every interaction but added only inside a
                        // matching case; for any other interaction it is dropped.
                        EquipmentDT equipment = new EquipmentDT();

                        // The type tag picks the branch, and the pattern match then needs the
                        // summary to be of the matching class; a mismatch falls through without
                        // adding anything.
                        switch (kvpInteraction.Value.InteractionType)
                        {
                            case InteractionTypes.Humidifier_Prescription:
                                if (kvpInteraction.Value is HumidifierRxSummary humidifierRXSummary)
                                {
                                    // The model GUID comes from the prescription summary. The null
                                    // and empty-GUID checks below skip models with no usable
                                    // catalog data.
                                    HumidifierList humidifierList = HumidifierList.Factory();
                                    HumidifierData humidifierData = humidifierList.GetHumidifier(humidifierRXSummary.ModelGuid);
                                    if (humidifierData != null && humidifierData.EquipmentGuid != Guid.Empty)
                                    {
                                        equipment.EquipmentType = EquipmentType.Humidifier;
                                        equipment.Description = humidifierData.Description;
                                        equipment.Active = humidifierData.Active;
                                        equipments.Add(equipment);
                                    }
                                }
                                break;
                            case InteractionTypes.Mask_Prescription:
                                if (kvpInteraction.Value is MaskRxSummary maskRXSummary)
                                {
                                    MaskList maskList = MaskList.Factory();
                                    MaskData maskData = maskList.GetMask(maskRXSummary.ModelGuid);
                                    if (maskData != null && maskData.EquipmentGuid != Guid.Empty)
                                    {
                                        equipment.EquipmentType = EquipmentType.Mask;
                                        equipment.Description = maskData.Description;
                                        equipment.Active = maskData.Active;
                                        equipments.Add(equipment);
                                    }
                                }
                                break;
                            case InteractionTypes.Accessory_Prescription:
                                if (kvpInteraction.Value is AccessoryRxSummary accessoryRXSummary)
                                {
                                    AccessoryList accessoryList = AccessoryList.Factory();
                                    AccessoryData accessoryData = accessoryList.GetAccessory(accessoryRXSummary.ModelGuid);
                                    if (accessoryData != null && accessoryData.EquipmentGuid != Guid.Empty)
                                    {
                                        equipment.EquipmentType = EquipmentType.Accessory;
                                        equipment.Description = accessoryData.Description;
                                        equipment.Active = accessoryData.Active;
                                        equipments.Add(equipment);
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any lookup failure aborts the whole section. Through the outer catch it also
                    // ends the export as Fail.
                    Object myMessage = "An error occurred while retrieving equipment data.";
                    Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                    Log.LogDebug(myMessage, exception, myType);
                    throw;
                }

                #region SAVE EQUIPMENT
                _binaryFormatter.Serialize(this._fileStream, equipments);
                #endregion

            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting equipment data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                throw;
            }
            finally
            {
                equipments = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the patient demographics data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SavePatientDemographics()
        {
            PatientDT patientDTO = null;
            try
            {
                try
                {
                    // The converter receives the exporting clinician's GUID along with the
                    // patient. A null result is treated as "no demographics".
                    patientDTO = DataContainerConverter.ConvertPatientToExport(_patient, _clinicianGUID);
                    if (patientDTO == null)
                    {
                        object myMessage = "No demographic information exists; could not proceed further.";
                        Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                        Log.LogDebug(myMessage, myType);
                        // Returning false rather than throwing makes SavePatientExport log the
                        // step and return Fail without entering its catch. Nothing is written for
                        // this section, and the finally block here still runs.
                        return false;
                    }
                }
                catch (Exception exception)
                {
                    Object myMessage = "Unable to retrieve patient demographics.";
                    Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                    Log.LogDebug(myMessage, exception, myType);
                    throw;
                }

                #region SAVE PATIENT DEMOGRAPHICS
                // Unlike the other sections, this one is a single object and not a list.
                _binaryFormatter.Serialize(this._fileStream, patientDTO);
                #endregion

            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting patient demographics.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Fail;
                throw;
            }
            finally
            {
                patientDTO = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the reminders data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveReminders()
        {
            #region INITIALIZE REMINDERS VARIABLES
            // Reminders are written as an empty list.
            IList<ReminderDT> reminders = new List<ReminderDT>();
            #endregion INITIALIZE REMINDERS VARIABLES
            try
            {
                #region SAVE REMINDERS
                
                _binaryFormatter.Serialize(this._fileStream, reminders);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting reminders.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                // Unlike the earlier sections, this catch does not touch _exportResult. It leaves
                // SavePatientExport's catch to set Fail.
                throw;
            }
            finally
            {
                reminders = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the inActiveDay data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveInActiveDayDate()
        {
            // An empty list of DateTime values fills the inactive-day section.
            IList<DateTime> inActiveDates = new List<DateTime>();
            try
            {
                #region SAVE InActiveDayDate
                _binaryFormatter.Serialize(this._fileStream, inActiveDates);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting InactiveDayDate data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                inActiveDates = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the equipment prescriptions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveEquipmentPrescriptions()
        {
            // Builds one AccessoryPrescriptionDT per humidifier, mask or accessory prescription.
            // The same type is used for all three, and EquipmentType tells them apart.
            IList<AccessoryPrescriptionDT> equipmentPrescriptions = new List<AccessoryPrescriptionDT>();
            try
            {
                try
                {
                    foreach (KeyValuePair<Guid, IInteractionSummary> kvpInteraction in this._patient.Data.Interactions)
                    {
                        // Each entry gets an empty PrescriptionHistories list; this method never
                        // adds history entries.
                        var equipmentPrescription = new AccessoryPrescriptionDT();
                        equipmentPrescription.PrescriptionHistories = new List<PrescriptionHistoryDT>();
                        switch (kvpInteraction.Value.InteractionType)
                        {
                            case InteractionTypes.Humidifier_Prescription:

                                // Unlike SaveEquipments, which reads the summary, this fetches the
                                // full interaction by key from the patient. A result of any other
                                // class fails the as-cast and is skipped.
                                HumidifierRxInteraction humidifierRxInteraction = this._patient.GetInteractionManager(kvpInteraction.Key) as HumidifierRxInteraction;
                                if (humidifierRxInteraction != null)
                                {
                                    equipmentPrescription.InteractionGUID = humidifierRxInteraction.Data.InteractionGUID;
                                    equipmentPrescription.InteractionType = humidifierRxInteraction.Data.InteractionType;
                                    equipmentPrescription.InteractionTime = humidifierRxInteraction.Data.InteractionTime;
                                    equipmentPrescription.LastUpdate = humidifierRxInteraction.Data.UpdatedTime;
                                    // CreatedBy is set to the exporting clinician for every
                                    // equipment prescription.
                                    equipmentPrescription.CreatedBy = _clinicianGUID;
                                    equipmentPrescription.EntityId = humidifierRxInteraction.Data.EntityId;
                                    HumidifierList humidifierList = HumidifierList.Factory();
                                    HumidifierData humidifierData = humidifierList.GetHumidifier(humidifierRxInteraction.Data.HumidifierModelGuid);
                                    // Without catalog data the Description stays unset, but the
                                    // prescription is still exported. SaveEquipments skips such
                                    // models instead.
                                    if (humidifierData != null) 
                                    {
                                        equipmentPrescription.Description = humidifierData.Description;
                                    }
                                    equipmentPrescription.EquipmentType = EquipmentType.Humidifier;
                                    equipmentPrescription.Comments = humidifierRxInteraction.Data.Comments;
                                    equipmentPrescription.PrescribedBy = humidifierRxInteraction.Data.PrescribedBy;
                                    equipmentPrescription.SerialNumber_LotNumber = humidifierRxInteraction.Data.SerialNumber;
                                    equipmentPrescriptions.Add(equipmentPrescription);
                                }
                                break;
                            case InteractionTypes.Mask_Prescription:

                                MaskRxInteraction maskRxInteraction = this._patient.GetInteractionManager(kvpInteraction.Key) as MaskRxInteraction;
                                if (maskRxInteraction != null)
                                {
                                    equipmentPrescription.InteractionGUID = maskRxInteraction.Data.InteractionGUID;
                                    equipmentPrescription.InteractionType = maskRxInteraction.Data.InteractionType;
                                    equipmentPrescription.InteractionTime = maskRxInteraction.Data.InteractionTime;
                                    equipmentPrescription.LastUpdate = maskRxInteraction.Data.UpdatedTime;
                                    equipmentPrescription.CreatedBy = _clinicianGUID;
                                    equipmentPrescription.EntityId = maskRxInteraction.Data.EntityId;
                                    MaskList maskList = MaskList.Factory();
                                    MaskData maskData = maskList.GetMask(maskRxInteraction.Data.MaskModelGuid);
                                    if (maskData != null) 
                                    {
                                        equipmentPrescription.Description = maskData.Description;
                                    }
                                    equipmentPrescription.EquipmentType = EquipmentType.Mask;
                                    equipmentPrescription.Comments = maskRxInteraction.Data.Comments;
                                    equipmentPrescription.PrescribedBy = maskRxInteraction.Data.PrescribedBy;
                                    // Masks put their lot number in this shared field, while
                                    // humidifiers and accessories put their serial number there.
                                    equipmentPrescription.SerialNumber_LotNumber = maskRxInteraction.Data.LotNumber;
                                    equipmentPrescriptions.Add(equipmentPrescription);
                                }
                                break;
                            case InteractionTypes.Accessory_Prescription:

                                AccessoryRxInteraction accessoryRxInteraction = this._patient.GetInteractionManager(kvpInteraction.Key) as AccessoryRxInteraction;
                                if (accessoryRxInteraction != null)
                                {
                                    equipmentPrescription.InteractionGUID = accessoryRxInteraction.Data.InteractionGUID;
                                    equipmentPrescription.InteractionType = accessoryRxInteraction.Data.InteractionType;
                                    equipmentPrescription.InteractionTime = accessoryRxInteraction.Data.InteractionTime;
                                    equipmentPrescription.LastUpdate = accessoryRxInteraction.Data.UpdatedTime;
                                    equipmentPrescription.CreatedBy = _clinicianGUID;
                                    equipmentPrescription.EntityId = accessoryRxInteraction.Data.EntityId;
                                    AccessoryList accessoryList = AccessoryList.Factory();
                                    AccessoryData accessoryData = accessoryList.GetAccessory(accessoryRxInteraction.Data.AccessoryModelGuid);
                                    if (accessoryData != null) 
                                    {
                                        equipmentPrescription.Description = accessoryData.Description;
                                    }
                                    equipmentPrescription.EquipmentType = EquipmentType.Accessory;
                                    equipmentPrescription.Comments = accessoryRxInteraction.Data.Comments;
                                    equipmentPrescription.PrescribedBy = accessoryRxInteraction.Data.PrescribedBy;
                                    equipmentPrescription.SerialNumber_LotNumber = accessoryRxInteraction.Data.SerialNumber;
                                    equipmentPrescriptions.Add(equipmentPrescription);
                                }
                                break;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Object myMessage = "An error occurred while retrieving Equipment Prescriptions data.";
                    Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                    Log.LogDebug(myMessage, exception, myType);
                    // A retrieval failure only downgrades the result to Warning, and entries
                    // gathered before it are still written below. Example: if the third of five
                    // prescriptions throws, the first two are serialized and the export continues.
                    _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Warning;
                }

                #region SAVE EQUIPMENT PRESCRIPTIONS
                _binaryFormatter.Serialize(this._fileStream, equipmentPrescriptions);
                #endregion

            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting Equipment Prescriptions data to file.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                // Write failures, by contrast, are rethrown and end the export as Fail.
                throw;
            }
            finally
            {
                equipmentPrescriptions = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the Device Prescriptions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveDevicePrescriptions()
        {
            IList<DeviceRxDT> devicePrescriptions = new List<DeviceRxDT>();
            try
            {
                try//get device prescription interactions
                {
                    // Only device prescription interactions are fetched. Their count is logged
                    // before conversion, so it can exceed the entries written if some keys do not
                    // resolve to a DeviceRxInteraction.
                    IDictionary<Guid, IInteractionSummary> devicePrescriptionDictionary = _patient.GetInteractionsByType(InteractionTypes.Device_Prescription);
                    Log.LogInfo("Exporting " + devicePrescriptionDictionary.Keys.Count.ToString() + " device prescription(s).", MethodBase.GetCurrentMethod().DeclaringType);
                    foreach (KeyValuePair<Guid, IInteractionSummary> kvpInteraction in devicePrescriptionDictionary)
                    {
                        DeviceRxInteraction deviceRxInteraction = this._patient.GetInteractionManager(kvpInteraction.Key) as DeviceRxInteraction;
                        if (deviceRxInteraction != null)
                        {
                            // Each prescription is converted with the exporting clinician's GUID.
                            // Its serial number is then recorded for SaveDeviceStatus.
                            devicePrescriptions.Add(DataContainerConverter.ConvertToDevicePrescriptionExport(deviceRxInteraction.Data, _clinicianGUID));
                            // Two prescriptions for the same device record its serial number once,
                            // so the device status section has one entry per device.
                            if (!_serialNumbersRelatedToPatient.Contains(deviceRxInteraction.Data.SerialNumber))
                            {
                                _serialNumbersRelatedToPatient.Add(deviceRxInteraction.Data.SerialNumber);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Object myMessage = "An error occurred while retrieving Device Prescriptions data.";
                    Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                    Log.LogDebug(myMessage, exception, myType);
                    // As with equipment prescriptions, a retrieval error becomes a Warning and the
                    // partial list is still sorted and written.
                    _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Warning;
                }

                //Sort by date time - descending order based on interaction time
                devicePrescriptions = devicePrescriptions.OrderByDescending(x => x.InteractionTime).ToList();

                #region SAVE DEVICE PRESCRIPTIONS
                // The list was sorted newest first by InteractionTime just above, and
                // OrderByDescending keeps the collected order for equal times. Example:
                // prescriptions with times 10, 30 and 20 are written as 30, 20, 10.
                _binaryFormatter.Serialize(this._fileStream, devicePrescriptions);
                #endregion

            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting Device Prescriptions data to file.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                devicePrescriptions = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the Reminder Interactions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveReminderInteractions()
        {
            #region Initialize Reminder Interactions variables
            // Reminder interactions, FOSQ, ESS, patient contacts, phone-in compliance, notes,
            // ShortFOSQ, ComplianceVIC and private label devices are all written as empty lists in
            // this class. Their write failures are logged and rethrown, except for private label
            // devices.
            IList<ReminderInteractionDT> reminderInteractions = new List<ReminderInteractionDT>();
            #endregion Initialize Reminder Interactions variables

            try
            {
                #region SAVE REMINDER INTERACTIONS
                _binaryFormatter.Serialize(this._fileStream, reminderInteractions);
                #endregion

            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting ReminderInteraction data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                reminderInteractions = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the FOSQ Interactions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveFOSQInteractions()
        {
            // An empty FOSQ list fills its section.
            IList<FOSQDT> FOSQInteractions = new List<FOSQDT>();
            try
            {
                #region SAVE FOSQ INTERACTIONS
                _binaryFormatter.Serialize(this._fileStream, FOSQInteractions);
                #endregion

            } // end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting FOSQ data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                FOSQInteractions = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the ESS Interactions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveESSInteractions()
        {
            // An empty ESS list fills its section.
            IList<ESSDT> ESSInteractions = new List<ESSDT>();
            try
            {
                #region SAVE ESS INTERACTIONS
                _binaryFormatter.Serialize(this._fileStream, ESSInteractions);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting ESS data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                ESSInteractions = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the PatientContacts Interactions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SavePatientContacts()
        {
            // An empty contact list fills its section.
            IList<PatientContactDT> patientContactInteractions = new List<PatientContactDT>();
            try
            {
                #region SAVE PATIENT CONTACTS
                _binaryFormatter.Serialize(this._fileStream, patientContactInteractions);
                #endregion

            } // end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting PatientContacts data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                patientContactInteractions = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the Download Interactions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveDownloads()
        {
            IList<DownloadDT> downloads = new List<DownloadDT>();
            try
            {
                try //GET DOWNLOADS
                {
                    // Only download interactions are fetched. The logged count is of summaries
                    // found, which can exceed the entries written if some keys do not resolve to a
                    // DownloadInteraction.
                    IDictionary<Guid, IInteractionSummary> downloadsDictionary = _patient.GetInteractionsByType(InteractionTypes.Download);
                    Log.LogInfo("Exporting " + downloadsDictionary.Keys.Count.ToString() + " download(s).", MethodBase.GetCurrentMethod().DeclaringType);
                    foreach (KeyValuePair<Guid, IInteractionSummary> kvpInteraction in downloadsDictionary)
                    {
                        DownloadInteraction downloadInteraction = this._patient.GetInteractionManager(kvpInteraction.Key) as DownloadInteraction;
                        if (downloadInteraction != null)
                        {
                            // Each download adds its device serial number to the shared list at
                            // most once. A device seen in both a prescription and a download
                            // appears there a single time.
                            downloads.Add(DataContainerConverter.ConvertDownloadToExport(downloadInteraction));
                            if (!_serialNumbersRelatedToPatient.Contains(downloadInteraction.Data.SerialNumber))
                            {
                                _serialNumbersRelatedToPatient.Add(downloadInteraction.Data.SerialNumber);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.LogDebug("An error occurred while retrieving downloads.", exception, MethodBase.GetCurrentMethod().DeclaringType);
                    // Retrieval errors become a Warning, and the downloads read so far are still
                    // written. Serial numbers added before the error stay in the list for
                    // SaveDeviceStatus.
                    _exportResult = EncorePro.DAL.Interface.DataContainers.ExportResults.Warning;
                }

                #region SAVE DOWNLOADS
                _binaryFormatter.Serialize(this._fileStream, downloads);
                #endregion

            } // end try 
            catch (Exception exception)
            {
                Log.LogDebug("An error occurred while exporting download data.", exception, MethodBase.GetCurrentMethod().DeclaringType);
                // A write error is logged and rethrown, ending the export as Fail.
                throw;
            }
            finally
            {
                downloads = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the Phone-In Compliance sheets data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SavePhoneInCompliance()
        {
            // An empty list fills the phone-in compliance section.
            IList<PhoneInComplianceDT> patientPhoneInCompliance = new List<PhoneInComplianceDT>();
            try
            {
                #region SAVE PHONEINCOMPLIANCE 
                _binaryFormatter.Serialize(_fileStream, patientPhoneInCompliance);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting Patient PhoneInCompliance data to file.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Saves the Notes data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveNotes()
        {
            // An empty list fills the notes section.
            IList<NoteDT> notes = new List<NoteDT>();
            try
            {
                #region SAVE NOTES DATA
                _binaryFormatter.Serialize(_fileStream, notes);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting Notes data.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                notes = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the ShortFOSQ Interactions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveShortFOSQInteractions()
        {
            // An empty list fills the ShortFOSQ section.
            IList<ShortFOSQDT> shortFOSQList = new List<ShortFOSQDT>();
            try
            {
                #region SAVE SHORTFOSQ INTERACTIONS
                _binaryFormatter.Serialize(this._fileStream, shortFOSQList);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting ShortFOSQ data to file.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            finally
            {
                shortFOSQList = null;
            }
            return true;
        }

        /// <summary>
        /// Saves the ComplianceVIC Interactions data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveComplianceVIC()
        {
            // An empty list fills the ComplianceVIC section.
            IList<ComplianceVICDT> compVICInteractions = new List<ComplianceVICDT>();
            try
            {
                #region SAVE COMPLIANCEVIC INTERACTIONS
                _binaryFormatter.Serialize(this._fileStream, compVICInteractions);
                #endregion
            }// end try 
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting Patient Compliance VIC data to file.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Saves the Private Label Devices data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SavePrivateLabelDevices()
        {
            // An empty list fills the private label section.
            IList<PrivateLabelDeviceDT> privateLabelDevices = new List<PrivateLabelDeviceDT>();
            try
            {
                #region SAVE PRIVATE LABEL DEVICES
                _binaryFormatter.Serialize(this._fileStream, privateLabelDevices);
                #endregion
            }// end try 
            catch (System.Exception exception)
            {
                System.Object myMessage = "An error occurred while exporting private label devices to file.";
                System.Type myType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
                // The error is only logged at debug level and not rethrown, so the method returns
                // true and the export moves on to the device status section.
                Encore.Logger.Log.LogDebug(myMessage, exception, myType);
            }
            return true;
        }

        /// <summary>
        /// Saves the Device Capabilities data to the file.
        /// </summary>
        /// <returns>true:  save is successful; false: fail</returns>
        private bool SaveDeviceStatus()
        {
            // Builds one status entry per serial number collected earlier in this export, in
            // first-seen order: device prescription serials first, then any new download serials.
            // Example: prescriptions for S1 and S2 plus downloads from S2 and S3 give three
            // lookups, S1, S2 and S3.
            IList<DeviceStatusDT> deviceStatusDTs = new List<DeviceStatusDT>();
            try
            {
                DeviceStatusDataAccess deviceStatusDataAccess = DeviceStatusDataAccess.Factory();
                foreach (string serialNumber in _serialNumbersRelatedToPatient)
                {
                    // Each serial number is looked up through GetAutoIQTrialStatus and converted
                    // into a status-and-capabilities entry.
                    deviceStatusDTs.Add(DataContainerConverter.ConvertToDeviceStatusAndCapabilitiesExport(deviceStatusDataAccess.GetAutoIQTrialStatus(serialNumber)));
                }
                #region SAVE DEVICE STATUS
                _binaryFormatter.Serialize(this._fileStream, deviceStatusDTs);
                #endregion
            }
            catch (Exception exception)
            {
                Object myMessage = "An error occurred while exporting device status and capabilities.";
                Type myType = MethodBase.GetCurrentMethod().DeclaringType;
                Log.LogDebug(myMessage, exception, myType);
                // On any lookup or write error the collected entries are discarded and an empty
                // list is serialized in their place, so the section is still present. An exception
                // from this second write is not caught here, so it reaches SavePatientExport and
                // makes the export Fail.
                deviceStatusDTs = new List<DeviceStatusDT>();
                _binaryFormatter.Serialize(this._fileStream, deviceStatusDTs);
            }
            // Returns true whenever it does not throw, so this step never takes the false branch
            // in SavePatientExport.
            return true;
        }
        #endregion
    }
} 
