using UnityEngine;
using Beltefen;

namespace Game
{
    /// <summary>
    /// Placeholder behaviour with empty Start and Update; it keeps no state and reacts to nothing.
    /// </summary>
    public class battleUiHandler : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
