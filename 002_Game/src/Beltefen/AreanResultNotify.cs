/*
 * Defines a protobuf-net message that reports an arena outcome: an arena kind, a 64-bit id, a
 * name, an integer result and a repeated list of nested Loss entries, each with its own kind, id
 * and integer amount. The four top-level scalars and the three Loss scalars are all marked
 * required, so the serializer writes them even when they hold zero. The loss list is created once
 * and exposed only through a getter, so deserialization fills that existing instance. Both classes
 * keep unrecognised fields in an extension object so those fields are written back out after a
 * read.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Beltefen
{
    [Serializable, ProtoContract(Name = @"AreanResultNotify")]
    public class AreanResultNotify : IExtensible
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
        private string _name;
        [ProtoMember(3, IsRequired = true, Name = @"name", DataFormat = DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private int _result;
        [ProtoMember(4, IsRequired = true, Name = @"result", DataFormat = DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// There is no setter, so protobuf-net adds each decoded entry to this instance. Each entry
        /// goes on the wire as its own length-prefixed record under tag 5, and an empty list writes
        /// nothing for that tag.
        /// </summary>
        private readonly List<Loss> _loss = new List<Loss>();
        [ProtoMember(5, Name = @"loss", DataFormat = DataFormat.Default)]
        public List<Loss> loss
        {
            get { return _loss; }
        }

        /// <summary>
        /// Nested message type with its own tags 1 to 3, encoded inside each tag 5 record of the
        /// outer message.
        /// </summary>
        [Serializable, ProtoContract(Name = @"Loss")]
        public class Loss : IExtensible
        {
            private int _type;
            [ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
            public int type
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
            /// TwosComplement writes a plain varint, so a negative amount such as -1 takes ten
            /// bytes on the wire.
            /// </summary>
            private int _value;
            [ProtoMember(3, IsRequired = true, Name = @"value", DataFormat = DataFormat.TwosComplement)]
            public int value
            {
                get { return _value; }
                set { _value = value; }
            }
            private IExtension extensionObject;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

        /// <summary>
        /// Extensible.GetExtensionObject allocates this only when createIfMissing is true.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
