using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// Claims the reward of the finished mission of a mission group.
    /// </summary>
    [Serializable, ProtoContract(Name="ReceiveRewardRequest")]
    public class ReceiveRewardRequest : IExtensible
    {
        private int _group_id;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="group_id", DataFormat=DataFormat.TwosComplement)]
        public int group_id
        {
            get { return this._group_id; }
            set { this._group_id = value; }
        }
    }

    /// <summary>
    /// result 0 is success and 57 a full bag; both carry the group's mission as it is now (the
    /// next one, or received) and the reward.
    /// </summary>
    [Serializable, ProtoContract(Name="ReceiveRewardReply")]
    public class ReceiveRewardReply : IExtensible
    {
        private int _result;
        private Mission _mission;
        private Reward _reward;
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

        [ProtoMember(2, IsRequired=false, Name="mission", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Mission mission
        {
            get { return this._mission; }
            set { this._mission = value; }
        }

        [ProtoMember(3, IsRequired=false, Name="reward", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Reward reward
        {
            get { return this._reward; }
            set { this._reward = value; }
        }
    }

    /// <summary>
    /// Notify: missions whose state changed. A mission_id of uint.MaxValue removes the group.
    /// </summary>
    [Serializable, ProtoContract(Name="MissionUpdate")]
    public class MissionUpdate : IExtensible
    {
        private readonly List<Mission> _mission = new List<Mission>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, Name="mission", DataFormat=DataFormat.Default)]
        public List<Mission> mission
        {
            get { return this._mission; }
        }
    }
}
