/*
 * Protobuf-net contracts for claiming an activity reward. The request carries only the activity
 * id. The reply returns a result code, an id, and, when present, the activity and the reward.
 */
using ProtoBuf;
using System;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// Claims the reward of activity aid (an Activity id).
    /// </summary>
    [Serializable, ProtoContract(Name="ActivityRewardRequest")]
    public class ActivityRewardRequest : IExtensible
    {
        private ulong _aid;
        /// <summary>
        /// Keeps fields that protobuf-net reads but this class does not declare, so they survive a
        /// read followed by a write.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// Extensible.GetExtensionObject allocates the slot only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// The field number is what goes on the wire; Name is not part of the binary form. Renaming
        /// the property keeps compatibility, but renumbering breaks it.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="aid", DataFormat=DataFormat.TwosComplement)]
        public ulong aid
        {
            get { return this._aid; }
            set { this._aid = value; }
        }
    }

    /// <summary>
    /// result 0 is success and 57 a full bag; both carry the activity as it is now and the reward.
    /// Errors: 54 failed, 191 the activity's condition is not met.
    /// </summary>
    [Serializable, ProtoContract(Name="ActivityRewardReply")]
    public class ActivityRewardReply : IExtensible
    {
        private int _result;
        private ulong _aid;
        private Activity _activity;
        private Reward _reward;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        /// <summary>
        /// Encoded as a plain varint: codes 0 and 54 take one byte, while 191 takes two because it
        /// is at least 128.
        /// </summary>
        [ProtoMember(1, IsRequired=true, Name="result", DataFormat=DataFormat.TwosComplement)]
        public int result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="aid", DataFormat=DataFormat.TwosComplement)]
        public ulong aid
        {
            get { return this._aid; }
            set { this._aid = value; }
        }

        /// <summary>
        /// With a null default, null is not written and a missing field reads back as null. Check
        /// it before use when the result is an error code.
        /// </summary>
        [ProtoMember(3, IsRequired=false, Name="activity", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Activity activity
        {
            get { return this._activity; }
            set { this._activity = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="reward", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Reward reward
        {
            get { return this._reward; }
            set { this._reward = value; }
        }
    }
}
