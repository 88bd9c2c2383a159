/*
 * Declares a protobuf-net request naming an item index, a count and a 64-bit id. All three are
 * required and so always written. Index and count are varints, while the id uses FixedSize, so it
 * always takes exactly eight bytes, unlike the varint ids in the arena messages.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
    [Serializable, ProtoContract(Name = @"UseTreatItemRequest")]
    public class UseTreatItemRequest : IExtensible
    {
        private uint _itemidx;
        [ProtoMember(1, IsRequired = true, Name = @"itemidx", DataFormat = DataFormat.TwosComplement)]
        public uint itemidx
        {
            get { return _itemidx; }
            set { _itemidx = value; }
        }
        private uint _itemcount;
        [ProtoMember(2, IsRequired = true, Name = @"itemcount", DataFormat = DataFormat.TwosComplement)]
        public uint itemcount
        {
            get { return _itemcount; }
            set { _itemcount = value; }
        }
        /// <summary>
        /// Sender and reader must both treat tag 3 as fixed64 so that they agree on its wire type.
        /// </summary>
        private ulong _guid;
        [ProtoMember(3, IsRequired = true, Name = @"guid", DataFormat = DataFormat.FixedSize)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
