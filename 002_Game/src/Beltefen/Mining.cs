/*
 * Declares the protobuf-net Mining message: three required fields, a point, a MiningType and a
 * remaining-time counter, each as a plain property. Any unknown wire fields are kept in the
 * extension store.
 */
using ProtoBuf;
using System;

namespace Beltefen
{
    [Serializable, ProtoContract(Name="Mining")]
    public class Mining : IExtensible
    {
        private uint _point;
        private MiningType _type;
        private uint _left_time;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="point", DataFormat=DataFormat.TwosComplement)]
        public uint point
        {
            get { return this._point; }
            set { this._point = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="type", DataFormat=DataFormat.TwosComplement)]
        public MiningType type
        {
            get { return this._type; }
            set { this._type = value; }
        }

        /// <summary>
        /// left_time is unsigned. It cannot go below zero, and it is always written because it is
        /// required.
        /// </summary>
        [ProtoMember(3, IsRequired=true, Name="left_time", DataFormat=DataFormat.TwosComplement)]
        public uint left_time
        {
            get { return this._left_time; }
            set { this._left_time = value; }
        }
    }
}
