using System;

namespace EncoreLite.DataContainers.ListManagement
{
    /// <summary>
    /// An equipment model of the equipment lists.
    /// </summary>
    public class EquipmentData
    {
        /// <summary>
        /// Gets or sets the GUID of the equipment model.
        /// </summary>
        public Guid EquipmentGuid { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets whether the model is active.
        /// </summary>
        public bool Active { get; set; }
    }

    /// <summary>
    /// A mask model.
    /// </summary>
    public class MaskData : EquipmentData
    {
    }

    /// <summary>
    /// A humidifier model.
    /// </summary>
    public class HumidifierData : EquipmentData
    {
    }

    /// <summary>
    /// An accessory model.
    /// </summary>
    public class AccessoryData : EquipmentData
    {
    }
}
