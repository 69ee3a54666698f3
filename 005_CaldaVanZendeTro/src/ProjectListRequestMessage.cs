using System.Globalization;
using System.IO;
// ReSharper disable RedundantNameQualifier
using CaldaVan.CommonUtil;

namespace CaldaVan.ZendeTro
{
    /// <summary>Message to request project list from client.</summary>
    [Message]
    public class ProjectListRequestMessage : ISMessageBase
    {
        /// <summary>Type of message, used when receiving - should be constant for all messages of same type.</summary>
        public const short MessageType = 3001;

        /// <summary>Name of the workstation requesting list, can be empty.</summary>
        public string WorkstationName { get; private set; }

        /// <summary>Culture information of the workstation requesting list, can be empty.</summary>
        public CultureInfo Culture { get; private set; }

        #region [ Constructors ]

        /// <summary>Create message from parameters.</summary>
        /// <param name="workstationName">Name of the workstation requesting list, can be empty.</param>
        /// <param name="culture">Culture information of the workstation requesting list, can be empty.</param>
        public ProjectListRequestMessage(string workstationName, CultureInfo culture)
        {
            Type = MessageType;

            WorkstationName = workstationName;
            Culture = culture;

            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Two length-prefixed strings are written. An empty workstation name is valid,
                    // but a null name or a null culture throws here.
                    writer.Write(workstationName);
                    // Only the culture name is sent, not the full CultureInfo. The invariant
                    // culture has an empty name, and that empty name round-trips.
                    writer.Write(culture.Name);

                    Data = stream.ToArray();
                }
            }
        }

        /// <summary>Create a new message by parsing received message.</summary>
        /// <param name="message">Received message of ProjectListRequestMessage.MessageType.</param>
        public ProjectListRequestMessage(MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    WorkstationName = reader.ReadString();
                    string culture = reader.ReadString();
                    // The CultureInfo constructor throws CultureNotFoundException for a name that
                    // is not recognised on the receiving machine.
                    Culture = new CultureInfo(culture);
                }
            }
        }

        #endregion

        /// <summary>Get a string containing all the values in the message.</summary>
        /// <returns>String containing values in message.</returns>
        public override string ToString()
        {
            return "ProjectListRequest: " + WorkstationName + " (" + Culture + ")";
        }
    }
}
