/*
 * Declares a protobuf-net reply holding an integer result, an arena kind and a 64-bit id. Each
 * field is marked required, so each is written on every serialization, even at zero. Result takes
 * tag 1 here, while the request and notify contracts put the kind at tag 1, so the same properties
 * sit at different tags across these messages.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
    [Serializable, ProtoContract(Name = @"ArenaReply2")]
    public class ArenaReply2 : IExtensible
    {
        private int _result;
        [ProtoMember(1, IsRequired = true, Name = @"result", DataFormat = DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        private ArenaType _type;
        [ProtoMember(2, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
        public ArenaType type
        {
            get { return _type; }
            set { _type = value; }
        }
        private ulong _guid;
        [ProtoMember(3, IsRequired = true, Name = @"guid", DataFormat = DataFormat.TwosComplement)]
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
