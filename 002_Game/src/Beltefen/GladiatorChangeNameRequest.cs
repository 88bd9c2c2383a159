/*
 * Defines the message GladiatorChangeNameRequest. It has a required 64-bit guid in field 1 and a
 * required string name in field 2.
 */
namespace Beltefen
{
    using System;
    using ProtoBuf;
    using Beltefen;
    
    
    [Serializable, ProtoContract(Name="GladiatorChangeNameRequest")]
    public class GladiatorChangeNameRequest : IExtensible
    {
        private ulong _guid;
        private string _name;
        private IExtension extensionObject;
        /// <summary>
        /// Fixed eight-byte encoding, as in the reply's guid field. Both ends must agree on fixed64
        /// or they will misread the bytes.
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
        /// Required, so an empty name is still written. It goes out as length-prefixed UTF-8.
        /// </summary>
        [ProtoMember(2, IsRequired=true, Name="name", DataFormat=DataFormat.Default)]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
