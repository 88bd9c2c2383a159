/*
 * Defines the message SigninReply. It has a required signed result, an optional Reward, and two
 * optional unsigned values, reward_pos and options, in fields 1 to 4.
 */
namespace Beltefen
{
    using System;
    using System.ComponentModel;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="SigninReply")]
    public class SigninReply : IExtensible
    {
        private int _result;
        private Reward _reward;
        private uint _reward_pos;
        private uint _options;
        private IExtension extensionObject;
        /// <summary>
        /// Required, so it is always written, zero included.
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
        /// Null unless set. An absent field 2 leaves it null after decoding.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="reward", DataFormat=DataFormat.Default), DefaultValue((object) null)]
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

        /// <summary>
        /// Optional varint with a zero default. Zero is not written, so a receiver cannot tell an
        /// explicit 0 from a missing field.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="reward_pos", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public uint reward_pos
        {
            get
            {
                return this._reward_pos;
            }
            set
            {
                this._reward_pos = value;
            }
        }

        /// <summary>
        /// Same optional-zero rule as reward_pos: zero is omitted and reads back as zero.
        /// </summary>
        [ProtoMember(4, IsRequired=false, Name="options", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public uint options
        {
            get
            {
                return this._options;
            }
            set
            {
                this._options = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
