using System;
using System.Collections.Generic;
using Encore.DataContainers;

namespace EncoreLite.DataContainers
{
    /// <summary>
    /// The data every interaction carries.
    /// </summary>
    public class InteractionData
    {
        /// <summary>
        /// Gets or sets the GUID of the interaction.
        /// </summary>
        public Guid InteractionGUID { get; set; }

        /// <summary>
        /// Gets or sets the type of the interaction.
        /// </summary>
        public InteractionTypes InteractionType { get; set; }

        /// <summary>
        /// Gets or sets the time the interaction took place.
        /// </summary>
        public DateTime InteractionTime { get; set; }

        /// <summary>
        /// Gets or sets the time the interaction was created.
        /// </summary>
        public DateTime CreatedTime { get; set; }

        /// <summary>
        /// Gets or sets the time the interaction was last updated.
        /// </summary>
        public DateTime UpdatedTime { get; set; }
    }

    /// <summary>
    /// The data of a therapy download.
    /// </summary>
    public class DownloadInteractionData : InteractionData
    {
        /// <summary>
        /// Gets or sets the serial number of the device downloaded.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the start of the raw therapy data.
        /// </summary>
        public DateTime RawTherapyStartDate { get; set; }

        /// <summary>
        /// Gets or sets the end of the raw therapy data.
        /// </summary>
        public DateTime RawTherapyEndDate { get; set; }

        /// <summary>
        /// Gets or sets whether the download holds oximetry data.
        /// </summary>
        public bool HasOximetryData { get; set; }

        /// <summary>
        /// Gets or sets whether the download holds waveform data.
        /// </summary>
        public bool HasWaveFormData { get; set; }
    }

    /// <summary>
    /// The data shared by the mask, humidifier and accessory prescriptions.
    /// </summary>
    public class EquipmentRxInteractionData : InteractionData
    {
        /// <summary>
        /// Gets or sets the entity id of the prescription.
        /// </summary>
        public string EntityId { get; set; }

        /// <summary>
        /// Gets or sets the comments on the prescription.
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Gets or sets the GUID of the prescribing physician.
        /// </summary>
        public Guid PrescribedBy { get; set; }
    }

    /// <summary>
    /// The data of a humidifier prescription.
    /// </summary>
    public class HumidifierRxInteractionData : EquipmentRxInteractionData
    {
        /// <summary>
        /// Gets or sets the GUID of the humidifier model.
        /// </summary>
        public Guid HumidifierModelGuid { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the humidifier.
        /// </summary>
        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// The data of a mask prescription.
    /// </summary>
    public class MaskRxInteractionData : EquipmentRxInteractionData
    {
        /// <summary>
        /// Gets or sets the GUID of the mask model.
        /// </summary>
        public Guid MaskModelGuid { get; set; }

        /// <summary>
        /// Gets or sets the lot number of the mask.
        /// </summary>
        public string LotNumber { get; set; }
    }

    /// <summary>
    /// The data of an accessory prescription.
    /// </summary>
    public class AccessoryRxInteractionData : EquipmentRxInteractionData
    {
        /// <summary>
        /// Gets or sets the GUID of the accessory model.
        /// </summary>
        public Guid AccessoryModelGuid { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the accessory.
        /// </summary>
        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// The data of a patient messages interaction.
    /// </summary>
    public class PatientMessageInteractionData : InteractionData
    {
        /// <summary>
        /// Gets or sets whether the messages were cleared on the device.
        /// </summary>
        public bool IsMessagesClearedOnDevice { get; set; }
    }

    /// <summary>
    /// Manages one interaction of a patient.
    /// </summary>
    public interface IInteractionManager
    {
        /// <summary>
        /// Gets the data of the interaction.
        /// </summary>
        InteractionData InteractionData { get; }
    }

    /// <summary>
    /// The summary of an interaction that a patient keeps in its list of interactions.
    /// </summary>
    public interface IInteractionSummary
    {
        /// <summary>
        /// Gets the GUID of the interaction.
        /// </summary>
        Guid InteractionGuid { get; }

        /// <summary>
        /// Gets the type of the interaction.
        /// </summary>
        InteractionTypes InteractionType { get; }

        /// <summary>
        /// Gets the time the interaction took place.
        /// </summary>
        DateTime InteractionTime { get; }
    }

    /// <summary>
    /// The summary of an interaction.
    /// </summary>
    public class InteractionSummary : IInteractionSummary
    {
        /// <summary>
        /// Gets or sets the GUID of the interaction.
        /// </summary>
        public Guid InteractionGuid { get; set; }

        /// <summary>
        /// Gets or sets the type of the interaction.
        /// </summary>
        public InteractionTypes InteractionType { get; set; }

        /// <summary>
        /// Gets or sets the time the interaction took place.
        /// </summary>
        public DateTime InteractionTime { get; set; }
    }

    /// <summary>
    /// The summary of a therapy download.
    /// </summary>
    public class DeviceDownloadSummary : InteractionSummary
    {
        /// <summary>
        /// Gets or sets the serial number of the device downloaded.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the start of the raw therapy data.
        /// </summary>
        public DateTime RawTherapyStartDate { get; set; }

        /// <summary>
        /// Gets or sets the end of the raw therapy data.
        /// </summary>
        public DateTime RawTherapyEndDate { get; set; }

        /// <summary>
        /// Gets or sets whether the download holds oximetry data.
        /// </summary>
        public bool HasOximetryData { get; set; }

        /// <summary>
        /// Gets or sets whether the download holds waveform data.
        /// </summary>
        public bool HasWaveformData { get; set; }
    }

    /// <summary>
    /// The summary shared by the mask, humidifier and accessory prescriptions.
    /// </summary>
    public class EquipmentRxSummary : InteractionSummary
    {
        /// <summary>
        /// Gets or sets the GUID of the prescribing physician.
        /// </summary>
        public Guid PrescribedBy { get; set; }

        /// <summary>
        /// Gets or sets the GUID of the equipment model.
        /// </summary>
        public Guid ModelGuid { get; set; }
    }

    /// <summary>
    /// The summary of a humidifier prescription.
    /// </summary>
    public class HumidifierRxSummary : EquipmentRxSummary
    {
    }

    /// <summary>
    /// The summary of a mask prescription.
    /// </summary>
    public class MaskRxSummary : EquipmentRxSummary
    {
    }

    /// <summary>
    /// The summary of an accessory prescription.
    /// </summary>
    public class AccessoryRxSummary : EquipmentRxSummary
    {
    }
}
