/*
 * Defines the message PvpRankResult. It has a required unsigned rank (field 1) and a repeated
 * field 2 of nested GladiatorWearLost messages. Each nested message pairs a fixed-size guid with
 * its own repeated list of unsigned values. Both lists are readonly and never null, and decoding
 * appends to them.
 */
namespace Beltefen
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="PvpRankResult")]
    public class PvpRankResult : IExtensible
    {
        private uint _rank;
        private IExtension extensionObject;
        /// <summary>
        /// Created once and exposed without a setter. Callers add entries to it instead of
        /// replacing it, and protobuf-net appends to it when decoding.
        /// </summary>
        private readonly List<GladiatorWearLost> _wear_lost = new List<GladiatorWearLost>();
        /// <summary>
        /// Required, so rank 0 is still written as a varint.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="rank", DataFormat=DataFormat.TwosComplement)]
        public uint rank
        {
            get
            {
                return this._rank;
            }
            set
            {
                this._rank = value;
            }
        }

        /// <summary>
        /// Repeated field 2. Each entry is written as its own length-delimited submessage, and an
        /// empty list writes nothing.
        /// </summary>
        [ProtoMember(2, Name="wear_lost", DataFormat=DataFormat.Default)]
        public List<GladiatorWearLost> wear_lost
        {
            get
            {
                return this._wear_lost;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// Nested message. It carries its own extension slot, so unknown fields inside each entry
        /// are kept separately from the outer message.
        /// </summary>
        [Serializable, ProtoContract(Name="GladiatorWearLost")]
        public class GladiatorWearLost : IExtensible
        {
            private ulong _guid;
            private IExtension extensionObject;
            private readonly List<uint> _wear_lost = new List<uint>();
            /// <summary>
            /// Required fixed64: always eight bytes, written even when zero.
            /// </summary>
            [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
            public ulong guid
            {
                get
                {
                    return this._guid;
                }
                set
                {
                    this._guid = value;
                }
            }

            /// <summary>
            /// IsPacked is not set, so each value is written as its own tag plus varint. Three
            /// values give three tagged entries rather than one packed block.
            /// </summary>
            [ProtoMember(2, Name="wear_lost", DataFormat=DataFormat.TwosComplement)]
            public List<uint> wear_lost
            {
                get
                {
                    return this._wear_lost;
                }
            }

            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
            }
        }
    }
}
