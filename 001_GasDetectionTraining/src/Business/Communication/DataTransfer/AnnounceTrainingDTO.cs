/*
 * Message announcing a training: a name, the monitor model and per-gas configuration, plus the
 * inherited broadcast Id.
 */
using System.Collections.Generic;
using GasDetectionTraining.Business.Domain;

namespace GasDetectionTraining.Business.Communication.DataTransfer
{
    public class AnnounceTrainingDTO : BroadcastBaseDTO
    {
        public string Name { get; set; }

        public GasMonitorType GasMonitorType { get; set; }

        public List<GasConfigurationDTO> Configuration { get; set; }
    }
}
