/*
 * Defines the protobuf-net messages for buying a revive for a dead gladiator: the request names
 * the gladiator, and the reply echoes that guid with a result code and the price. Required fields
 * are always written. The optional coin field is left off the wire when it equals its default of
 * 0.
 */
using ProtoBuf;
using System;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// Buys a revive for the dead gladiator guid.
    /// </summary>
    [Serializable, ProtoContract(Name="ReviveRequest")]
    public class ReviveRequest : IExtensible
    {
        private ulong _guid;
        private IExtension extensionObject;

        /// <summary>
        /// protobuf-net keeps fields this contract does not know in extensionObject, so they
        /// survive a read and a write again.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// FixedSize always writes the guid as 8 bytes, so a guid with its high bits set costs no
        /// more than a varint.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }
    }

    /// <summary>
    /// On success the gladiator is cured and coin is the price, in the revive cost type. Errors:
    /// 50 coin, 59 diamonds.
    /// </summary>
    [Serializable, ProtoContract(Name="ReviveReply")]
    public class ReviveReply : IExtensible
    {
        private int _result;
        private ulong _guid;
        private uint _coin;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        /// <summary>
        /// The echoed guid tells the client which gladiator the reply is about, even if several
        /// revives are in flight.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Because the default is 0, a zero price is not sent, and a missing field reads back as 0.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint coin
        {
            get { return this._coin; }
            set { this._coin = value; }
        }
    }
}
