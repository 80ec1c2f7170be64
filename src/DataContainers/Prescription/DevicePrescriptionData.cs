using System;
using System.Collections.Generic;
using Encore.DataContainers;

namespace EncoreLite.DataContainers.Prescription
{
    /// <summary>
    /// One setting of a device prescription.
    /// </summary>
    public class DevicePrescriptionSetting
    {
        /// <summary>
        /// Gets or sets the setting code.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the current value.
        /// </summary>
        public object CurrentValue { get; set; }

        /// <summary>
        /// Gets or sets the type of the value.
        /// </summary>
        public string ValueType { get; set; }
    }

    /// <summary>
    /// The data of a device prescription.
    /// </summary>
    public class DevicePrescriptionData : InteractionData
    {
        /// <summary>
        /// Gets or sets the checksum of the prescription.
        /// </summary>
        public int Checksum { get; set; }

        /// <summary>
        /// Gets or sets the GUID of the prescribing clinician.
        /// </summary>
        public Guid PrescribedBy { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the device.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the model number of the device.
        /// </summary>
        public string ModelNumber { get; set; }

        /// <summary>
        /// Gets or sets the device code.
        /// </summary>
        public string Device { get; set; }

        /// <summary>
        /// Gets or sets whether this is a new prescription or a change.
        /// </summary>
        public PrescriptionTypes PrescriptionType { get; set; }

        /// <summary>
        /// Gets the settings groups, each by setting name, in rank order.
        /// </summary>
        public List<Dictionary<string, DevicePrescriptionSetting>> DeviceSettings { get; } = new List<Dictionary<string, DevicePrescriptionSetting>>();
    }
}
