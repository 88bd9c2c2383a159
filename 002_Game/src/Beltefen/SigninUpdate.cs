/*
 * Defines the message SigninUpdate. It has three optional unsigned varints in fields 1 to 3:
 * reward_change_pos, reward_old_item and reward_new_item. Each zero value is omitted on the wire
 * and reads back as zero.
 */
namespace Beltefen
{
    using System;
    using System.ComponentModel;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="SigninUpdate")]
    public class SigninUpdate : IExtensible
    {
        private uint _reward_change_pos;
        private uint _reward_old_item;
        private uint _reward_new_item;
        private IExtension extensionObject;
        /// <summary>
        /// Zero is the default and is not written, so position 0 cannot be told apart from a field
        /// that was left unset.
        /// </summary>
        [DefaultValue(0L), ProtoMember(1, IsRequired=false, Name="reward_change_pos", DataFormat=DataFormat.TwosComplement)]
        public uint reward_change_pos
        {
            get
            {
                return this._reward_change_pos;
            }
            set
            {
                this._reward_change_pos = value;
            }
        }

        /// <summary>
        /// Optional varint. When it is zero, nothing is written for field 2.
        /// </summary>
        [DefaultValue(0L), ProtoMember(2, IsRequired=false, Name="reward_old_item", DataFormat=DataFormat.TwosComplement)]
        public uint reward_old_item
        {
            get
            {
                return this._reward_old_item;
            }
            set
            {
                this._reward_old_item = value;
            }
        }

        /// <summary>
        /// Optional varint. When it is zero, nothing is written for field 3.
        /// </summary>
        [DefaultValue(0L), ProtoMember(3, IsRequired=false, Name="reward_new_item", DataFormat=DataFormat.TwosComplement)]
        public uint reward_new_item
        {
            get
            {
                return this._reward_new_item;
            }
            set
            {
                this._reward_new_item = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
