/*
 * Defines the message PvpRewardReply. It has the same field layout as ExchangeCodeReply: a
 * required signed result and an optional Reward.
 */
namespace Beltefen
{
    using System;
    using System.ComponentModel;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="PvpRewardReply")]
    public class PvpRewardReply : IExtensible
    {
        private int _result;
        private Reward _reward;
        private IExtension extensionObject;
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
        /// Null by default and omitted when unset. After decoding, it stays null if field 2 was
        /// absent.
        /// </summary>
        [DefaultValue((object) null), ProtoMember(2, IsRequired=false, Name="reward", DataFormat=DataFormat.Default)]
        public Reward reward
        {
            get
            {
                return this._reward;
            }
            set
            {
                this._reward = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
