using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Beltefen
{
    /// <summary>
    /// One mail with up to a few attached items. left is the remaining lifetime in seconds; the
    /// client sets it to 0 on a mail it has just removed. A non-zero del_guid names an older mail
    /// that this one replaces.
    /// </summary>
    [Serializable, ProtoContract(Name="Mail")]
    public class Mail : IExtensible
    {
        private readonly List<Item> _item = new List<Item>();

        private ulong _guid;
        private ulong _from_guid;
        private ulong _del_guid;
        private string _title;
        private string _content;
        private uint _left;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [ProtoMember(2, IsRequired=false, Name="from_guid", DataFormat=DataFormat.FixedSize), DefaultValue((long) 0L)]
        public ulong from_guid
        {
            get { return this._from_guid; }
            set { this._from_guid = value; }
        }

        [ProtoMember(3, IsRequired=false, Name="del_guid", DataFormat=DataFormat.FixedSize), DefaultValue((long) 0L)]
        public ulong del_guid
        {
            get { return this._del_guid; }
            set { this._del_guid = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="title", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public string title
        {
            get { return this._title; }
            set { this._title = value; }
        }

        [ProtoMember(5, IsRequired=false, Name="content", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public string content
        {
            get { return this._content; }
            set { this._content = value; }
        }

        [ProtoMember(6, IsRequired=true, Name="left", DataFormat=DataFormat.TwosComplement)]
        public uint left
        {
            get { return this._left; }
            set { this._left = value; }
        }

        /// <summary>
        /// The attachments. Each item's bagpos identifies it within the mail, and a taken
        /// attachment keeps its place with count 0.
        /// </summary>
        [ProtoMember(7, Name="item", DataFormat=DataFormat.Default)]
        public List<Item> item
        {
            get { return this._item; }
        }
    }

    /// <summary>
    /// Several mails at once; the client handles each as if it came alone.
    /// </summary>
    [Serializable, ProtoContract(Name="Mails")]
    public class Mails : IExtensible
    {
        private readonly List<Mail> _mails = new List<Mail>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, Name="mails", DataFormat=DataFormat.Default)]
        public List<Mail> mails
        {
            get { return this._mails; }
        }
    }

    /// <summary>
    /// Takes one attachment of a mail, named by its bagpos, or all of them with pos -1.
    /// </summary>
    [Serializable, ProtoContract(Name="MailItemRequest")]
    public class MailItemRequest : IExtensible
    {
        private ulong _guid;
        private int _pos;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="pos", DataFormat=DataFormat.TwosComplement)]
        public int pos
        {
            get { return this._pos; }
            set { this._pos = value; }
        }
    }

    /// <summary>
    /// result 0 is success and 57 a full bag (the reward is still applied). With del set, the mail
    /// guid is removed, and guid 0 removes every mail; without it, only the attachment at pos is
    /// emptied.
    /// </summary>
    [Serializable, ProtoContract(Name="MailItemReply")]
    public class MailItemReply : IExtensible
    {
        private int _result;
        private ulong _guid;
        private int _pos;
        private bool _del;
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

        [ProtoMember(2, IsRequired=true, Name="guid", DataFormat=DataFormat.FixedSize)]
        public ulong guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        [ProtoMember(3, IsRequired=true, Name="pos", DataFormat=DataFormat.TwosComplement)]
        public int pos
        {
            get { return this._pos; }
            set { this._pos = value; }
        }

        [ProtoMember(4, IsRequired=false, Name="del", DataFormat=DataFormat.Default), DefaultValue(false)]
        public bool del
        {
            get { return this._del; }
            set { this._del = value; }
        }

        [ProtoMember(5, IsRequired=false, Name="reward", DataFormat=DataFormat.Default), DefaultValue((object) null)]
        public Reward reward
        {
            get { return this._reward; }
            set { this._reward = value; }
        }
    }
}
