/*
 * Holds references to three bag slots on one object.
 */
using UnityEngine;
using ProtoBuf;
using Beltefen;

namespace Game
{
    public class groupBagItem : MonoBehaviour
    {
        public bagSlot[] slots = new bagSlot[3];
    }
}
