using System;
using System.Diagnostics;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Serialization;
using JaldaLin.Web.ContentFormatters;
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling
{
    internal class MessageSerializer : IGlobalMessageSerializer
    {
        #region Methods and Functions

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageSerializer"/> class.
        /// </summary>
        public MessageSerializer()
        {
            _serializerSettings = InitializeSerializer();
        }




        
        /// <summary>
        /// Serializes the specified message to accepted string format expected by the controller (URI-escaped JSON). 
        /// </summary>
        public string SerializeMessage(IReadOnlyMessageContext message)
        {
            Requires.NotNull(message, nameof(message));

            #if DEBUG
            Debug.WriteLine("Serializing message: {0}", message.Message.GetType().Name);
            #endif

            var interopDto = message.ToInteropDto();

            var serializedMessage = JsonConvert.SerializeObject(interopDto, _serializerSettings);

            return Uri.EscapeDataString(serializedMessage);
        }

        /// <summary>
        /// Deserializes the specified message to client service request type.
        /// </summary>
        public IReadOnlyMessageContext DeserializeMessage(string serializedMessage)
        {
            Requires.NotNull(serializedMessage, nameof(serializedMessage));

            var unescapedSerializedMessage = Uri.UnescapeDataString(serializedMessage);

            var interopDto = JsonConvert.DeserializeObject<InteropMessageContextDto>(unescapedSerializedMessage, _serializerSettings);

            Requires.NotNull(interopDto, nameof(serializedMessage));

            var readOnlyMessageContext = new ReadOnlyMessageContext(interopDto.Message, interopDto.MessageContexts);

            #if DEBUG
            Debug.WriteLine("The following message was deserialized: '{0}'", readOnlyMessageContext.Message.GetType().Name);
            #endif

            return readOnlyMessageContext;
        }


        private JsonSerializerSettings InitializeSerializer()
        {
            var serializerSettings = new JsonSerializerSettings();

            var dtoTypeNameBinder = new DtoSimpleTypeNameSerializationBinder();

            dtoTypeNameBinder.RegisterAssemblies(new [] { typeof(RequestMessage).Assembly });

            serializerSettings.TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple;
            serializerSettings.TypeNameHandling = TypeNameHandling.Auto;
            serializerSettings.SerializationBinder = dtoTypeNameBinder;
            serializerSettings.ContractResolver = new JaldaLinMessageContractResolver();
            serializerSettings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            serializerSettings.MissingMemberHandling = MissingMemberHandling.Ignore;
            serializerSettings.DefaultValueHandling = DefaultValueHandling.Include;
            serializerSettings.MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead;
            
            return serializerSettings;
        }

        #endregion


        private JsonSerializerSettings _serializerSettings;

    }
}
