/*
 * Checks that DtoSerializer turns bytes back into DTOs. Serialize makes the bytes; Feed takes them
 * in chunks split anywhere and raises DeserializedObject once per finished message, in order; the
 * static Deserialize parses a whole buffer at once. Each test makes its own serializer and hooks
 * the collecting list through Received before any Feed call. An unknown type name must be passed
 * over without stopping the messages that follow it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GasDetectionTraining.Business.Communication;
using GasDetectionTraining.Business.Communication.DataTransfer;
using GasDetectionTraining.Business.Domain;
using Xunit;

namespace GasDetectionTraining.Tests
{
    public class CommunicationTests
    {
        private static List<ICommunicationDTO> Received(DtoSerializer serializer)
        {
            var received = new List<ICommunicationDTO>();
            // The list is filled only by this handler, so it must be attached before feeding; an
            // event raised earlier would not reach it.
            serializer.DeserializedObject += received.Add;
            return received;
        }

        [Fact]
        public void Feed_joins_a_message_split_over_several_reads()
        {
            var bytes = DtoSerializer.Serialize(new ChangeGasValueDTO { Gas = Gas.CO, Value = 60m, SensorAlarm = SensorAlarm.A2 });
            var serializer = new DtoSerializer();
            var received = Received(serializer);

            // Cutting the message at bytes 5 and 25 leaves the first two chunks incomplete, so no
            // event may fire before the last chunk arrives.
            serializer.Feed(bytes.Take(5).ToArray());
            serializer.Feed(bytes.Skip(5).Take(20).ToArray());
            Assert.Empty(received);
            serializer.Feed(bytes.Skip(25).ToArray());

            var dto = Assert.IsType<ChangeGasValueDTO>(Assert.Single(received));
            Assert.Equal(Gas.CO, dto.Gas);
            Assert.Equal(60m, dto.Value);
            Assert.Equal(SensorAlarm.A2, dto.SensorAlarm);
        }

        [Fact]
        public void Feed_reads_two_messages_from_one_read()
        {
            var bytes = DtoSerializer.Serialize(new ChangeMonitorAlarmValueDTO { Value = GasMonitorAlarm.Battery })
                .Concat(DtoSerializer.Serialize(new CloseTrainingDTO())).ToArray();
            var serializer = new DtoSerializer();
            var received = Received(serializer);

            serializer.Feed(bytes);

            Assert.Collection(received,
                first => Assert.Equal(GasMonitorAlarm.Battery, Assert.IsType<ChangeMonitorAlarmValueDTO>(first).Value),
                second => Assert.IsType<CloseTrainingDTO>(second));
        }

        [Fact]
        public void Feed_delivers_a_message_once_when_the_next_one_is_split_behind_it()
        {
            var first = DtoSerializer.Serialize(new ChangeMonitorAlarmValueDTO { Value = GasMonitorAlarm.Warning });
            var second = DtoSerializer.Serialize(new CloseTrainingDTO());
            var serializer = new DtoSerializer();
            var received = Received(serializer);

            // The first read holds one whole message plus the first 4 bytes of the next; the alarm
            // DTO must appear once, and not again when the rest of the second message comes in.
            serializer.Feed(first.Concat(second.Take(4)).ToArray());
            serializer.Feed(second.Skip(4).ToArray());

            Assert.Collection(received,
                alarm => Assert.IsType<ChangeMonitorAlarmValueDTO>(alarm),
                close => Assert.IsType<CloseTrainingDTO>(close));
        }

        [Fact]
        public void Feed_passes_over_an_unknown_type_and_delivers_what_follows()
        {
            var serializer = new DtoSerializer();
            var received = Received(serializer);

            // A bare JSON object with an unrecognised Type, fed as its own read, must raise
            // nothing and must not block the CloseTrainingDTO fed after it.
            serializer.Feed(Encoding.UTF8.GetBytes("{\"Type\":\"Unknown\"}"));
            serializer.Feed(DtoSerializer.Serialize(new CloseTrainingDTO()));

            Assert.IsType<CloseTrainingDTO>(Assert.Single(received));
        }

        [Fact]
        public void Deserialize_skips_an_unknown_type()
        {
            // Here the unknown object sits right before a real message in a single buffer, and
            // only the real message may come out.
            var bytes = Encoding.UTF8.GetBytes("{\"Type\":\"Unknown\"}").Concat(DtoSerializer.Serialize(new CloseTrainingDTO())).ToArray();

            Assert.IsType<CloseTrainingDTO>(Assert.Single(DtoSerializer.Deserialize(bytes)));
        }
    }
}
