/*
 * Defines the message ExchangeCodeRequest. Its one field is a required string, code, in field 1,
 * plus the standard extension slot for unknown fields.
 */
namespace Beltefen
{
    using System;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="ExchangeCodeRequest")]
    public class ExchangeCodeRequest : IExtensible
    {
        private string _code;
        private IExtension extensionObject;
        /// <summary>
        /// Written as a length-prefixed UTF-8 string. Because it is required, it is sent even when
        /// it is empty.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="code", DataFormat=DataFormat.Default)]
        public string code
        {
            get
            {
                return this._code;
            }
            set
            {
                this._code = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
