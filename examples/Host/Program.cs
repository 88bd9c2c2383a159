// The host example: does Unity's part and no more. Every scene of the game holds a camera with the
// game's start behaviour on it and the UI root, and the first scene the loading overlay that the
// game keeps across scenes; the engine stand-in loads levels without scene content, so the host
// makes these objects, and runs the engine stand-in's frames until the game quits, or for the
// number of seconds given on the command line.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Boot();
            if (args.Length > 0)
                EngineLoop.RunFor(double.Parse(args[0]));
            else
                EngineLoop.RunUntil(() => false, double.MaxValue);
        }

        /// <summary>Makes the first scene's objects, and the camera and UI root of each scene loaded after it.</summary>
        public static void Boot()
        {
            GameObject loading = new GameObject("loading");
            loading.AddComponent<Game.loadingHandler>().trans = loading.transform;
            CreateScene();
            EngineLoop.levelLoaded += level => CreateScene();
        }

        static void CreateScene()
        {
            new GameObject("UI Root (2D)");
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<Game.GameHost>();
        }
    }
}
