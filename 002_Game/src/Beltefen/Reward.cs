/*
 * Defines the message Reward. It holds six optional scalars (five unsigned and one signed,
 * proficiency) as fields 1 to 6, plus two repeated lists: Item in field 7 and Gladiatus in field
 * 8. Each scalar equal to zero is omitted when written and reads back as zero. The lists are
 * readonly and never null.
 */
namespace Beltefen
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using ProtoBuf;
    
    
    [Serializable, ProtoContract(Name="Reward")]
    public class Reward : IExtensible
    {
        private uint _coin;
        private uint _diamonds;
        private uint _slave;
        private uint _exp;
        private uint _level;
        /// <summary>
        /// The only signed scalar here, so it can hold negative values, unlike the uint fields
        /// beside it.
        /// </summary>
        private int _proficiency;
        private IExtension extensionObject;
        private readonly List<Item> _items = new List<Item>();
        /// <summary>
        /// Like _items, created once and exposed without a setter. protobuf-net fills it by
        /// appending entries.
        /// </summary>
        private readonly List<Gladiatus> _glad = new List<Gladiatus>();
        /// <summary>
        /// Optional varint with a zero default, so a reward with no coin writes no bytes for this
        /// field.
        /// </summary>
        [DefaultValue(0L), ProtoMember(1, IsRequired=false, Name="coin", DataFormat=DataFormat.TwosComplement)]
        public uint coin
        {
            get
            {
                return this._coin;
            }
            set
            {
                this._coin = value;
            }
        }

        [DefaultValue(0L), ProtoMember(2, IsRequired=false, Name="diamonds", DataFormat=DataFormat.TwosComplement)]
        public uint diamonds
        {
            get
            {
                return this._diamonds;
            }
            set
            {
                this._diamonds = value;
            }
        }

        [DefaultValue(0L), ProtoMember(3, IsRequired=false, Name="slave", DataFormat=DataFormat.TwosComplement)]
        public uint slave
        {
            get
            {
                return this._slave;
            }
            set
            {
                this._slave = value;
            }
        }

        [ProtoMember(4, IsRequired=false, Name="exp", DataFormat=DataFormat.TwosComplement), DefaultValue(0L)]
        public uint exp
        {
            get
            {
                return this._exp;
            }
            set
            {
                this._exp = value;
            }
        }

        [DefaultValue(0L), ProtoMember(5, IsRequired=false, Name="level", DataFormat=DataFormat.TwosComplement)]
        public uint level
        {
            get
            {
                return this._level;
            }
            set
            {
                this._level = value;
            }
        }

        /// <summary>
        /// Signed varint under TwosComplement. A negative value such as -1 takes ten bytes, and
        /// zero is omitted because it is the declared default.
        /// </summary>
        [DefaultValue(0), ProtoMember(6, IsRequired=false, Name="proficiency", DataFormat=DataFormat.TwosComplement)]
        public int proficiency
        {
            get
            {
                return this._proficiency;
            }
            set
            {
                this._proficiency = value;
            }
        }

        /// <summary>
        /// Repeated field 7, one length-delimited Item per entry. This differs from Depletion,
        /// which uses field 4 for its items.
        /// </summary>
        [ProtoMember(7, Name="items", DataFormat=DataFormat.Default)]
        public List<Item> items
        {
            get
            {
                return this._items;
            }
        }

        /// <summary>
        /// Repeated field 8 of Gladiatus submessages. An empty list writes nothing, and decoding
        /// appends to the existing list.
        /// </summary>
        [ProtoMember(8, Name="glad", DataFormat=DataFormat.Default)]
        public List<Gladiatus> glad
        {
            get
            {
                return this._glad;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
