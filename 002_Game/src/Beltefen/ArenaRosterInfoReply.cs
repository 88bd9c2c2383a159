/*
 * Declares a protobuf-net reply with a required result, arena kind and 64-bit id at tags 1 to 3,
 * then optional profile fields and a repeated list of Gladiatus entries. Each optional string or
 * unsigned field has a DefaultValue attribute equal to its initial value. protobuf-net therefore
 * skips writing a field that still holds "" or 0, and a reader that finds it absent keeps that
 * same value. Only tags 1 to 3 are sure to appear on the wire.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Beltefen
{
    [Serializable, ProtoContract(Name = @"ArenaRosterInfoReply")]
    public class ArenaRosterInfoReply : IExtensible
    {
        private int _result;
        [ProtoMember(1, IsRequired = true, Name = @"result", DataFormat = DataFormat.TwosComplement)]
        public int result
        {
            get { return _result; }
            set { _result = value; }
        }
        private ArenaType _type;
        [ProtoMember(2, IsRequired = true, Name = @"type", DataFormat = DataFormat.TwosComplement)]
        public ArenaType type
        {
            get { return _type; }
            set { _type = value; }
        }
        private ulong _guid;
        [ProtoMember(3, IsRequired = true, Name = @"guid", DataFormat = DataFormat.TwosComplement)]
        public ulong guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        /// <summary>
        /// Initialised to "" to match the DefaultValue below, so an omitted name and an unset name
        /// read back the same.
        /// </summary>
        private string _name = "";
        [global::System.ComponentModel.DefaultValue("")]
        [ProtoMember(4, IsRequired = false, Name = @"name", DataFormat = DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Unsigned varint; a value of 0 equals the declared default and is left off the wire.
        /// </summary>
        private uint _sex;
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoMember(5, IsRequired = false, Name = @"sex", DataFormat = DataFormat.TwosComplement)]
        public uint sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
        private uint _face;
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoMember(6, IsRequired = false, Name = @"face", DataFormat = DataFormat.TwosComplement)]
        public uint face
        {
            get { return _face; }
            set { _face = value; }
        }
        private uint _level;
        [global::System.ComponentModel.DefaultValue(default(uint))]
        [ProtoMember(7, IsRequired = false, Name = @"level", DataFormat = DataFormat.TwosComplement)]
        public uint level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// The attribute order differs from the fields above but has no effect, so a rank of 0 is
        /// still omitted.
        /// </summary>
        private uint _rank;
        [ProtoMember(8, IsRequired = false, Name = @"rank", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint rank
        {
            get { return _rank; }
            set { _rank = value; }
        }
        /// <summary>
        /// There is no setter, so deserialization adds each decoded entry to this list. An empty
        /// list emits nothing for tag 9.
        /// </summary>
        private readonly List<Gladiatus> _gladiatus = new List<Gladiatus>();
        [ProtoMember(9, Name = @"gladiatus", DataFormat = DataFormat.Default)]
        public List<Gladiatus> gladiatus
        {
            get { return _gladiatus; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
