/*
 * Defines the protobuf-net messages for exchanging a sign-in option item. The request names only
 * the slot. The reply echoes the slot with a result code, the coin and diamond prices paid, and
 * the new item for that slot. A third message, with no fields, tells the server the player has
 * seen the sign-in change. Optional fields default to 0 and are not written when they hold it.
 */
using ProtoBuf;
using System;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// Pays to exchange the sign-in option item in slot pos (0 to 2).
    /// </summary>
    [Serializable, ProtoContract(Name="SigninOptionRequest")]
    public class SigninOptionRequest : IExtensible
    {
        /// <summary>
        /// The slot range is not checked here; a value outside 0 to 2 is sent as it is.
        /// </summary>
        private int _pos;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="pos", DataFormat=DataFormat.TwosComplement)]
        public int pos
        {
            get { return this._pos; }
            set { this._pos = value; }
        }
    }

    /// <summary>
    /// On success coin and diamonds are the prices paid and option_reward the new item in slot
    /// pos.
    /// </summary>
    [Serializable, ProtoContract(Name="SigninOptionReply")]
    public class SigninOptionReply : IExtensible
    {
        private int _result;
        /// <summary>
        /// The slot is echoed so the client knows which slot option_reward fills without keeping
        /// the request.
        /// </summary>
        private int _pos;
        private uint _coin;
        private uint _diamonds;
        private uint _option_reward;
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

        [ProtoMember(2, IsRequired=true, Name="pos", DataFormat=DataFormat.TwosComplement)]
        public int pos
        {
            get { return this._pos; }
            set { this._pos = value; }
        }

        /// <summary>
        /// coin and diamonds are separate optional fields, so a currency that was not charged is
        /// simply missing and reads as 0.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint coin
        {
            get { return this._coin; }
            set { this._coin = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="diamonds", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint diamonds
        {
            get { return this._diamonds; }
            set { this._diamonds = value; }
        }

        /// <summary>
        /// When the field is absent, for example on an error reply, it reads as 0.
        /// </summary>
        [ProtoMember(5, IsRequired=false, Name="option_reward", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
        public uint option_reward
        {
            get { return this._option_reward; }
            set { this._option_reward = value; }
        }
    }

    /// <summary>
    /// Tells the server that the player has seen the sign-in change. It has no fields.
    /// </summary>
    [Serializable, ProtoContract(Name="SigninChangeNotice")]
    public class SigninChangeNotice : IExtensible
    {
        /// <summary>
        /// The extension object is kept even without declared fields, so any fields a sender adds
        /// are carried through a read and a write.
        /// </summary>
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
