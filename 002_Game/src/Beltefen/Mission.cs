/*
 * Declares the protobuf-net Mission message: two required uint ids and two required bools. The
 * bools record finished and received as separate flags. Plain properties only, so protobuf-net
 * handles all reading and writing.
 */
using ProtoBuf;
using System;

namespace Beltefen
{
    [Serializable, ProtoContract(Name="Mission")]
    public class Mission : IExtensible
    {
        private uint _mission_id;
        private uint _group_id;
        private bool _finished;
        private bool _received;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoMember(1, IsRequired=true, Name="mission_id", DataFormat=DataFormat.TwosComplement)]
        public uint mission_id
        {
            get { return this._mission_id; }
            set { this._mission_id = value; }
        }

        [ProtoMember(2, IsRequired=true, Name="group_id", DataFormat=DataFormat.TwosComplement)]
        public uint group_id
        {
            get { return this._group_id; }
            set { this._group_id = value; }
        }

        /// <summary>
        /// A bool is written as a varint of 0 or 1. Because it is required, false is sent
        /// explicitly instead of being left out.
        /// </summary>
        [ProtoMember(3, IsRequired=true, Name="finished", DataFormat=DataFormat.Default)]
        public bool finished
        {
            get { return this._finished; }
            set { this._finished = value; }
        }

        [ProtoMember(4, IsRequired=true, Name="received", DataFormat=DataFormat.Default)]
        public bool received
        {
            get { return this._received; }
            set { this._received = value; }
        }
    }
}
