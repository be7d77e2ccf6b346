/*
 * Converts messages to and from UTF-8 JSON. Serialize writes compact JSON with enum names and the
 * Type tag. Reading goes through JsonCreationDtoConverter, which looks up Type to build the
 * matching class before filling its fields. Feed handles bytes arriving in arbitrary chunks: it
 * keeps everything unconsumed in one buffer, re-reads that buffer from the start on each call, and
 * raises DeserializedObject once per complete object. Flush discards the buffer, and Deserialize
 * is the one-shot form for a complete payload.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using GasDetectionTraining.Business.Communication.DataTransfer;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace GasDetectionTraining.Business.Communication
{
    public class DtoSerializer
    {
        /// <summary>
        /// Enums are written by member name, so renaming an enum member changes what peers receive.
        /// </summary>
        private static readonly JsonSerializerSettings _serializeSettings = new JsonSerializerSettings
        {
            Culture = CultureInfo.InvariantCulture,
            Converters = new[] {new StringEnumConverter { AllowIntegerValues = false }},
        };

        /// <summary>
        /// Reading rejects numeric enum values and routes every ICommunicationDTO through the
        /// type-tag converter.
        /// </summary>
        private static readonly JsonSerializerSettings _deserializeSettings = new JsonSerializerSettings
        {
            Culture = CultureInfo.InvariantCulture,
            Converters = new JsonConverter[] { new StringEnumConverter { AllowIntegerValues = false }, new JsonCreationDtoConverter() },
        };

        /// <summary>
        /// One static serializer built from the reading settings serves both Feed and Deserialize.
        /// </summary>
        private static readonly JsonSerializer _deserializer = JsonSerializer.Create(_deserializeSettings);

        /// <summary>
        /// Holds received bytes until Flush replaces it; Feed appends at the end and reads from the
        /// start.
        /// </summary>
        private MemoryStream _memoryStream;
        private StreamReader _streamReader;
        private JsonTextReader _jsonReader;
        // Objects already raised from the buffer, which is read again from its start.
        private int _delivered;

        /// <summary>
        /// The empty default handler lets Feed raise the event when nobody has subscribed.
        /// </summary>
        public event Action<ICommunicationDTO> DeserializedObject = a => { };
        
        /// <summary>
        /// Feed needs the buffer and readers to exist, so the constructor creates them through
        /// Flush.
        /// </summary>
        public DtoSerializer()
        {
            Flush();
        }

        /// <summary>
        /// Example: a first call holding object A and half of object B raises A (read 0 equals
        /// _delivered 0, which becomes 1), then fails on B and keeps all bytes. The next call,
        /// carrying the rest of B, re-reads A as read 0, which is below _delivered 1, so A is
        /// skipped. It then raises B as read 1 and, having reached the end, flushes.
        /// </summary>
        public void Feed(byte[] data)
        {
            // Appending at the end and then rewinding lets the reader start again at the first
            // byte of everything buffered.
            _memoryStream.Position = _memoryStream.Length;
            _memoryStream.Write(data, 0, data.Length);
            _memoryStream.Position = 0;

            var read = 0;
            // With SupportMultipleContent, each Read moves to the next top-level value, so
            // concatenated objects are read one after another.
            while (_jsonReader.Read())
            {
                ICommunicationDTO obj;
                try
                {
                    obj = _deserializer.Deserialize<ICommunicationDTO>(_jsonReader);
                }
                catch (Exception)
                {
                    // A whole object that is no valid DTO is passed over like one already raised;
                    // an incomplete one stays buffered until the rest arrives.
                    if (_jsonReader.TokenType == JsonToken.EndObject && _jsonReader.Depth == 0)
                    {
                        if (read++ == _delivered)
                            _delivered++;
                        continue;
                    }
                    // An incomplete object leaves the reader at the end of the data, so fresh
                    // readers over the same buffer are prepared for the next call; the bytes and
                    // _delivered are kept.
                    _streamReader = new StreamReader(_memoryStream, Encoding.UTF8);
                    _jsonReader = new JsonTextReader(_streamReader) { SupportMultipleContent = true };
                    return;
                }

                // Only objects past those raised on earlier calls are delivered, so re-reading the
                // buffer never raises the same object twice.
                if (read++ == _delivered)
                {
                    _delivered++;
                    DeserializedObject(obj);
                }
            }

            // Reaching the end without a pending value resets the buffer and counter, so the next
            // chunk is counted from index 0.
            if (_jsonReader.Value == null)
            {
                Flush();
            }
        }

        /// <summary>
        /// Discards the buffered bytes and the delivered count; closing the old JSON reader also
        /// closes the reader and stream beneath it by default.
        /// </summary>
        public void Flush()
        {

            _jsonReader?.Close();
            _delivered = 0;
            _memoryStream = new MemoryStream();
            _streamReader = new StreamReader(_memoryStream, Encoding.UTF8);
            _jsonReader = new JsonTextReader(_streamReader){SupportMultipleContent = true};

        }

        /// <summary>
        /// Runs lazily, decoding nothing until enumerated; objects that fail to deserialize are
        /// left out instead of ending the sequence.
        /// </summary>
        public static IEnumerable<ICommunicationDTO> Deserialize(byte[] data)
        {
            var json = Encoding.UTF8.GetString(data, 0, data.Length);
            using (var jsonReader = new JsonTextReader(new StringReader(json)) { SupportMultipleContent = true })
            {
                while (jsonReader.Read())
                {
                    ICommunicationDTO obj;
                    try
                    {
                        obj = _deserializer.Deserialize<ICommunicationDTO>(jsonReader);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    yield return obj;
                }
            }

        }

        public static byte[] Serialize(ICommunicationDTO dto)
        {
            // The public Type property is written along with the data, giving the reader the tag
            // it needs to pick the class.
            var json = JsonConvert.SerializeObject(dto, Formatting.None, _serializeSettings);
            return Encoding.UTF8.GetBytes(json);
        }
    }

    /// <summary>
    /// Builds objects whose concrete class is chosen from their JSON content, then fills their
    /// properties.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        public override bool CanConvert(Type objectType)
        {
            // Applies to T itself and to every type assignable to it.
            return typeof(T).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loading the whole object first lets Create inspect any property, wherever it
            // appears, before an instance exists. Populate then fills that instance from a new
            // reader over the loaded object.
            var jObject = JObject.Load(reader);
            var target = Create(objectType, jObject);
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writing throws, which is why this converter appears only in the reading settings.
            throw new NotImplementedException("Converter is only usefull for reading values.");
        }
    }

    internal class JsonCreationDtoConverter : JsonCreationConverter<ICommunicationDTO>
    {
        /// <summary>
        /// Keys are class names, matching the Type value each DTO writes from GetType().Name.
        /// </summary>
        private readonly Dictionary<string, Func<ICommunicationDTO>> _typeFactoryMap;

        public JsonCreationDtoConverter()
        {
            // Each lambda's body type supplies the class-name key, and its compiled form supplies
            // the factory. A DTO absent from this list cannot be read, and two classes sharing one
            // name would make ToDictionary throw.
            _typeFactoryMap = new Expression<Func<ICommunicationDTO>>[]
            {
                () => new AnnounceTrainingDTO(),
                () => new UnannounceTrainingDTO(),
                () => new ChangeGasValueDTO(),
                () => new ChangeMonitorAlarmValueDTO(),
                () => new IntroduceStudentDTO(),
                () => new CloseTrainingDTO(),
                () => new TrainingRunningDTO(),
            }.ToDictionary(expr => expr.Body.Type.Name, expr => expr.Compile());
        }

        protected override ICommunicationDTO Create(Type objectType, JObject jObject)
        {
            // The lookup is case-sensitive. An unknown tag throws ArgumentException, which the
            // catch blocks in Feed and Deserialize absorb.
            if (_typeFactoryMap.TryGetValue((string) jObject.Property(nameof(ICommunicationDTO.Type)), out var factory))
                return factory();

            throw new ArgumentException(
                $"The given type '{(string) jObject.Property(nameof(ICommunicationDTO.Type))}' is not supported.");
        }
    }
}
