/*
 * Declares four protobuf-net messages. Notice is a text entry with an id, name, title and content.
 * Activity holds an id, a signed state and a counter and target pair. NoticeUpdate batches new or
 * changed notices and activities together with lists of ids to delete for each. ActivityUpdate
 * carries only an activity list, with no deletions. All members are plain properties, and the list
 * properties are readonly so decoding appends into them.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Beltefen
{
    /// <summary>
    /// Activity is defined here and used as the element type of the activity lists in NoticeUpdate
    /// and ActivityUpdate.
    /// </summary>
    [Serializable, ProtoContract(Name="Activity")]
    public class Activity : IExtensible
    {
        private ulong _id;
        /// <summary>
        /// state is a signed int encoded without zigzag, so a negative state takes ten bytes.
        /// counter and target are both ulong, so they can be compared directly.
        /// </summary>
        private int _state;
        private ulong _counter;
        private ulong _target;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="id", DataFormat=DataFormat.TwosComplement)]
        public ulong id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="state", DataFormat=DataFormat.TwosComplement)]
        public int state
        {
            get { return this._state; }
            set { this._state = value; }
        }

        [ProtoMember(3, IsRequired=true, Name="counter", DataFormat=DataFormat.TwosComplement)]
        public ulong counter
        {
            get { return this._counter; }
            set { this._counter = value; }
        }

        [ProtoMember(4, IsRequired=true, Name="target", DataFormat=DataFormat.TwosComplement)]
        public ulong target
        {
            get { return this._target; }
            set { this._target = value; }
        }
    }

    /// <summary>
    /// Every field is required. The three strings are written in full each time, length-prefixed as
    /// UTF-8 text.
    /// </summary>
    [Serializable, ProtoContract(Name="Notice")]
    public class Notice : IExtensible
    {
        private ulong _id;
        private string _name;
        private string _title;
        private string _content;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="id", DataFormat=DataFormat.TwosComplement)]
        public ulong id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="name", DataFormat=DataFormat.Default)]
        public string name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        [ProtoMember(3, IsRequired=true, Name="title", DataFormat=DataFormat.Default)]
        public string title
        {
            get { return this._title; }
            set { this._title = value; }
        }

        [ProtoMember(4, IsRequired=true, Name="content", DataFormat=DataFormat.Default)]
        public string content
        {
            get { return this._content; }
            set { this._content = value; }
        }
    }

    /// <summary>
    /// One message can both add or replace entries and remove others. Full Notice and Activity
    /// objects go in update and activity; only ids go in del and del_activity.
    /// </summary>
    [Serializable, ProtoContract(Name="NoticeUpdate")]
    public class NoticeUpdate : IExtensible
    {
        private readonly List<Notice> _update = new List<Notice>();
        private readonly List<ulong> _del = new List<ulong>();
        private readonly List<Activity> _activity = new List<Activity>();
        private readonly List<ulong> _del_activity = new List<ulong>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, Name="update", DataFormat=DataFormat.Default)]
        public List<Notice> update
        {
            get { return this._update; }
        }

        /// <summary>
        /// del holds ulong values, the same type as Notice.id. Repeated and unpacked, so each id
        /// carries its own tag.
        /// </summary>
        [ProtoMember(2, Name="del", DataFormat=DataFormat.TwosComplement)]
        public List<ulong> del
        {
            get { return this._del; }
        }

        [ProtoMember(3, Name="activity", DataFormat=DataFormat.Default)]
        public List<Activity> activity
        {
            get { return this._activity; }
        }

        /// <summary>
        /// del_activity mirrors del for activities and uses the type of Activity.id.
        /// </summary>
        [ProtoMember(4, Name="del_activity", DataFormat=DataFormat.TwosComplement)]
        public List<ulong> del_activity
        {
            get { return this._del_activity; }
        }
    }

    /// <summary>
    /// Same activity list shape as NoticeUpdate field 3, but in its own message with no delete
    /// list.
    /// </summary>
    [Serializable, ProtoContract(Name="ActivityUpdate")]
    public class ActivityUpdate : IExtensible
    {
        private readonly List<Activity> _activity = new List<Activity>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, Name="activity", DataFormat=DataFormat.Default)]
        public List<Activity> activity
        {
            get { return this._activity; }
        }
    }
}
