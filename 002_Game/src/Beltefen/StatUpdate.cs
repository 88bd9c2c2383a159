/*
 * Defines the message StatUpdate. Its only field is a repeated list of unsigned values in field 1.
 */
namespace Beltefen
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="StatUpdate")]
    public class StatUpdate : IExtensible
    {
        private IExtension extensionObject;
        private readonly List<uint> _data = new List<uint>();
        /// <summary>
        /// IsPacked is not set, so each value is written with its own tag. The list is readonly and
        /// never null, and decoding appends to it.
        /// </summary>
        [ProtoMember(1, Name="data", DataFormat=DataFormat.TwosComplement)]
        public List<uint> data
        {
            get
            {
                return this._data;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
