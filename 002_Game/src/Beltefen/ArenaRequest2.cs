/*
 * Declares a protobuf-net request carrying an arena kind at tag 1 and a 64-bit id at tag 2. Both
 * are required, so both are written even when zero, and the id is a varint, so small ids take few
 * bytes.
 */
using System;
using ProtoBuf;

namespace Beltefen
{
    [Serializable, ProtoContract(Name = @"ArenaRequest2")]
    public class ArenaRequest2 : IExtensible
    {
        private ArenaType _type;
        [ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
        public ArenaType type
        {
            get { return _type; }
            set { _type = value; }
        }
        private ulong _guid;
        [ProtoMember(2, IsRequired = true, Name = @"guid", DataFormat = DataFormat.TwosComplement)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        /// <summary>
        /// Holds fields read from the wire that this contract does not declare, so re-serializing
        /// keeps them.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
