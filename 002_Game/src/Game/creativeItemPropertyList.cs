/*
 * A MonoBehaviour with empty Start and Update methods and no fields, so attaching it has no
 * effect.
 */
using UnityEngine;

namespace Game
{
    public class creativeItemPropertyList : MonoBehaviour
    {

        void Start()
        {

        }

        void Update()
        {

        }

    }
}
