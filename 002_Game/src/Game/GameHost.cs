/*
 * A behaviour placed on a camera that passes each Unity lifecycle message to the shared
 * Game.framework, handing over its camera where the framework's method takes one.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The host behaviour on the first scene's camera: starts the framework and forwards each
    /// Unity lifecycle message to it.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class GameHost : MonoBehaviour
    {
        /// <summary>
        /// Each handler looks up the camera again; RequireComponent makes Unity add a Camera, so
        /// the lookup finds one.
        /// </summary>
        void Awake()
        {
            // Init runs first so the framework is set up before its Awake receives the camera.
            Game.framework.Init();
            Game.framework.Awake(GetComponent<Camera>());
        }

        void OnEnable()
        {
            Game.framework.OnEnable(GetComponent<Camera>());
        }

        void Start()
        {
            Game.framework.Start(GetComponent<Camera>());
        }

        void Update()
        {
            Game.framework.Update(GetComponent<Camera>());
        }

        void OnGUI()
        {
            Game.framework.OnGui(GetComponent<Camera>());
        }

        void OnDisable()
        {
            Game.framework.OnDisable(GetComponent<Camera>());
        }

        void OnDestroy()
        {
            Game.framework.OnDestroy(GetComponent<Camera>());
        }

        /// <summary>
        /// Pause and quit concern the whole application, so they pass no camera.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            Game.framework.OnApplicationPause(pause);
        }

        void OnApplicationQuit()
        {
            Game.framework.OnApplicationQuit();
        }
    }
}
