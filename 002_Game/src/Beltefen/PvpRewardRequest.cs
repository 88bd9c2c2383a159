/*
 * Has no fields, so it serializes to an empty message. Only the extension slot, which keeps
 * unknown fields, is present.
 */
namespace Beltefen
{
    using System;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="PvpRewardRequest")]
    public class PvpRewardRequest : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
