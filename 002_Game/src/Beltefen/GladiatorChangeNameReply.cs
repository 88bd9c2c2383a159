/*
 * Defines the message GladiatorChangeNameReply. It has a required signed result (field 1) and a
 * required 64-bit guid (field 2), so both appear on the wire on every serialization.
 */
namespace Beltefen
{
    using System;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="GladiatorChangeNameReply")]
    public class GladiatorChangeNameReply : IExtensible
    {
        private int _result;
        private ulong _guid;
        private IExtension extensionObject;
        /// <summary>
        /// Required, so zero is still written. A negative value takes ten bytes under
        /// TwosComplement.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get
            {
                return this._result;
            }
            set
            {
                this._result = value;
            }
        }

        /// <summary>
        /// FixedSize makes the guid always take eight bytes instead of a varint. Values with high
        /// bits set stay compact, and the encoding must match the peer's fixed64 field.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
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

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
