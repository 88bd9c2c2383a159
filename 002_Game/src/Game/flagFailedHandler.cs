using UnityEngine;
using dorvaVik.Network;
using Beltefen;

namespace Game
{
    /// <summary>
    /// Failure banner. It has no fields or logic.
    /// </summary>
    public class flagFailedHandler : MonoBehaviour {

        
        // Use this for initialization
        void Start () {

        }

        // Update is called once per frame
        void Update () {

        }
    }
}
