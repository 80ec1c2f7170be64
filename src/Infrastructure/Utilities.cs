using System;
using System.Reflection;
using Encore.DataContainers;

namespace EncoreLite.Infrastructure
{
    /// <summary>
    /// The application's therapy-day and report preferences.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Gets or sets the hour at which a therapy day starts.
        /// </summary>
        public static int StartOfDayHour { get; set; } = 12;

        /// <summary>
        /// Gets or sets the time-zone offset, in hours, applied to therapy data.
        /// </summary>
        public static double TimeZoneOffset { get; set; }

        /// <summary>
        /// Gets or sets the minimum hours of daily use that count as compliant.
        /// </summary>
        public static double MinimumHoursDailyUsage { get; set; } = 4;

        /// <summary>
        /// Gets or sets the country used when the office's country is not known.
        /// </summary>
        public static Country DefaultCountry { get; set; } = Country.USA;
    }

    /// <summary>
    /// Identifies what the user is looking at.
    /// </summary>
    public static class CurrentIdentifier
    {
        /// <summary>
        /// Gets or sets the GUID of the interaction shown.
        /// </summary>
        public static Guid InteractionGuid { get; set; }
    }
}

namespace Respironics.EncoreBasic.Infrastructure.Utilities
{
    /// <summary>
    /// Values that the presenters show.
    /// </summary>
    public static class PresenterUtilities
    {
        /// <summary>
        /// Gets the product name of this assembly.
        /// </summary>
        public static string ProductName
        {
            get { return typeof(PresenterUtilities).Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product; }
        }
    }
}
