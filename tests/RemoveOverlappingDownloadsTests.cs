/*
 * Tests InteractionsFacade.RemoveOverlappingDownloads, which compares a newly added download with
 * the patient's other downloads and deletes whichever one is superseded. Each test adds downloads
 * without therapy data through TestData. It then checks the patient's remaining interaction keys
 * and the boolean the call returns, which is expected true only when the new download itself is
 * the duplicate.
 */
using System;
using System.Linq;
using EncoreLite.BL;
using EncoreLite.DAL;
using Xunit;

namespace EncoreLite.Tests
{
    public class RemoveOverlappingDownloadsTests
    {
        /// <summary>
        /// Downloads span five days from the first night at 22:00; the cases vary start, end,
        /// serial and the oximetry flag around this range.
        /// </summary>
        private static readonly DateTime Start = TestData.FirstNight;
        private static readonly DateTime End = TestData.FirstNight.AddDays(5);

        /// <summary>
        /// Adds a download with no PTD and returns only its interaction Guid, which is all the
        /// assertions compare.
        /// </summary>
        private static Guid Download(Patient patient, string serialNumber, DateTime start, DateTime end, bool oximetry = false)
        {
            return TestData.AddDownload(patient, serialNumber, start, end, null, oximetry).Data.InteractionGUID;
        }

        [Fact]
        public void RemoveOverlappingDownloads_DeletesTheOlderDownloadThatTheNewOneSupersedes()
        {
            Patient patient = TestData.NewPatient();
            // Same serial and start as the new download but ending a day earlier, so the new range
            // covers it; this is the one expected to be deleted.
            Guid older = Download(patient, "D-1", Start, End.AddDays(-1));
            // Each kept download differs from the deleted one in a single respect: another serial,
            // a start an hour later, the oximetry flag, or an end past the new download's end.
            Guid[] kept =
            {
                Download(patient, "D-2", Start, End),
                Download(patient, "D-1", Start.AddHours(1), End),
                Download(patient, "D-1", Start, End.AddDays(-1), oximetry: true),
                Download(patient, "D-1", Start, End.AddDays(1))
            };
            DownloadInteraction newDownload = TestData.AddDownload(patient, "D-1", Start, End, null);

            bool duplicate = InteractionsFacade.RemoveOverlappingDownloads(patient.Data.Guid, newDownload);

            // False because something other than the new download was removed; the new download
            // stays among the keys.
            Assert.False(duplicate);
            Assert.Equal(kept.Append(newDownload.Data.InteractionGUID).OrderBy(g => g), patient.Data.Interactions.Keys.OrderBy(g => g));
            Assert.Null(patient.GetInteractionManager(older));
        }

        [Fact]
        public void RemoveOverlappingDownloads_ExactDuplicateDeletesTheNewDownload()
        {
            Patient patient = TestData.NewPatient();
            Guid original = Download(patient, "D-1", Start, End);
            DownloadInteraction newDownload = TestData.AddDownload(patient, "D-1", Start, End, null);

            bool duplicate = InteractionsFacade.RemoveOverlappingDownloads(patient.Data.Guid, newDownload);

            // An identical serial and range make the new download the redundant one, so it is
            // removed, the original stays, and true is returned.
            Assert.True(duplicate);
            Assert.Equal(original, Assert.Single(patient.Data.Interactions.Keys));
            Assert.Null(patient.GetInteractionManager(newDownload.Data.InteractionGUID));
        }

        [Fact]
        public void RemoveOverlappingDownloads_UnknownPatientChangesNothing()
        {
            Patient patient = TestData.NewPatient();
            Download(patient, "D-1", Start, End.AddDays(-1));
            DownloadInteraction newDownload = TestData.AddDownload(patient, "D-1", Start, End, null);

            // The Guid matches no patient, so nothing is compared and both downloads remain.
            Assert.False(InteractionsFacade.RemoveOverlappingDownloads(Guid.NewGuid(), newDownload));
            Assert.Equal(2, patient.Data.Interactions.Count);
        }
    }
}
