/*
 * Maps a domain monitor to an announcement message, and an announcement to a training session. The
 * monitor's gases are flattened into one configuration list, sensor by sensor and gas by gas. The
 * receiving side rebuilds them as an array, and LINQ keeps that same order.
 */
using System;
using System.Linq;
using GasDetectionTraining.Business.Communication.DataTransfer;
using GasDetectionTraining.Business.Training;
using GasDetectionTraining.Extensions;

namespace GasDetectionTraining.Business.Communication
{
    public static class DtoExtensions
    {
        /// <summary>
        /// Id and Name come from the caller rather than the monitor, which supplies only its type
        /// and gases. ValueFormat is derived from each gas's Precision, so the receiver gets a
        /// ready format string instead of a digit count.
        /// </summary>
        public static AnnounceTrainingDTO CreateAnnouncement(this GasMonitor monitor, string trainerName, Guid trainerId)
            => new AnnounceTrainingDTO
            {
                Id = trainerId,
                Name = trainerName,
                GasMonitorType = monitor.Type,
                Configuration = monitor.Sensors.SelectMany(s => s.Gases).Select(g => new GasConfigurationDTO
                {
                    Gas = g.Gas,
                    Unit = g.Unit,
                    IsA1Acknowledgeable = g.IsA1Acknowledgeable,
                    IsA2Acknowledgeable = g.IsA2Acknowledgeable,
                    ValueFormat = g.Precision.PrecisionNumberFormat(),
                }).ToList(),
            };

        /// <summary>
        /// The host is passed in because the announcement carries no address. Configuration must be
        /// non-null, since Select on a null source throws ArgumentNullException.
        /// </summary>
        public static TrainingSession CreateSession(this AnnounceTrainingDTO dto, string host)
            => new TrainingSession
            {
                Id = dto.Id,
                Name = dto.Name,
                Host = host,
                DeviceConfiguration = new DeviceConfiguration
                {
                    Type = dto.GasMonitorType,
                    Gases = dto.Configuration.Select(g => new GasConfiguration
                    {
                        Gas = g.Gas,
                        ValueFormat = g.ValueFormat,
                        IsA1Acknowledgeable = g.IsA1Acknowledgeable,
                        IsA2Acknowledgeable = g.IsA2Acknowledgeable,
                        Unit = g.Unit,
                    }).ToArray(),
                },
            };
    }

}
