/*
 * Carries a request to add a run of cards: a starting card number, a quantity, and two optional
 * template IDs. The first constructor fixes the wire layout by writing every field into Data. The
 * second rebuilds the same fields by reading Data back in the same order and widths, so the two
 * constructors must change together.
 */
using System;
using System.IO;

namespace CaldaVan.ZendeTro {
    [CaldaVan.CommonUtil.Message]
    [AllowSendEngine]
    public class AddCardRangeMessage : ISMessageBase {
        #region Constructor
        public const Int16 MessageType = 1059;

        public AddCardRangeMessage(Guid sessionID, long startingCardNumber, int quantityToAdd, bool useTemplate = false, Guid personnelTemplateID = default(Guid), Guid tokenTemplateID = default(Guid))
        {
            Type = MessageType;

            SessionID = sessionID;
            StartingCardNumber = startingCardNumber;
            QuantityToAdd = quantityToAdd;
            UseTemplate = useTemplate;
            PersonnelTemplateID = personnelTemplateID;
            TokenTemplateID = tokenTemplateID;

            using (MemoryStream stream = new MemoryStream()) {
                using (BinaryWriter w = new BinaryWriter(stream)) {
                    // The payload has a fixed layout of 61 bytes: 16 for the session GUID, 8 for
                    // the long start number, 4 for the quantity, 1 for the flag, then 16 for each
                    // template GUID.
                    w.Write(sessionID.ToByteArray());
                    w.Write(startingCardNumber);
                    w.Write(quantityToAdd);
                    w.Write(useTemplate);
                    // Both template IDs are written whether or not useTemplate is set, so the
                    // payload length never varies.
                    w.Write(personnelTemplateID.ToByteArray());
                    w.Write(tokenTemplateID.ToByteArray());

                    Data = stream.ToArray();
                }
            }
        }

        public AddCardRangeMessage(CommonUtil.MessageBase message)
            : base(message)
        {
            using (MemoryStream stream = new MemoryStream(Data)) {
                using (BinaryReader r = new BinaryReader(stream)) {
                    // If Data is shorter than 61 bytes, a read throws an exception instead of
                    // yielding partial fields.
                    SessionID = new Guid(r.ReadBytes(16));
                    StartingCardNumber = r.ReadInt64();
                    QuantityToAdd = r.ReadInt32();
                    UseTemplate = r.ReadBoolean();
                    PersonnelTemplateID = new Guid(r.ReadBytes(16));
                    TokenTemplateID = new Guid(r.ReadBytes(16));
                }
            }
        }

        public Guid SessionID { get; private set; }

        public long StartingCardNumber { get; private set; }

        public int QuantityToAdd { get; private set; }

        public bool UseTemplate { get; private set; }

        public Guid PersonnelTemplateID { get; private set; }

        public Guid TokenTemplateID { get; private set; }

        public override string ToString()
        {
            string details = "AddCardRange: Start: " + StartingCardNumber + " Quantity: " + QuantityToAdd;
            // Template IDs appear in the text only when UseTemplate is true.
            if (UseTemplate) details += " Template: " + PersonnelTemplateID + ", " + TokenTemplateID;
            return details;
        }
        #endregion Constructor
    }
}
