using UnityEngine;
namespace Game
{
    /// <summary>
    /// Starts the pending level load as soon as this loading scene object begins.
    /// </summary>
    public class loadingTestHandler : MonoBehaviour
{
	    // Use this for initialization
	    void Start ()
	    {
		    Game.resource.DoLoadLevel();
	    }
    
	    // Update is called once per frame
	    void Update ()
	    {
	    
	    }

        void OnEnable()
    {
		Debug.Log("==>>enter loading");
    }
    void OnDisable()
    {
		Debug.Log("==>>leave loading");
    }
    }
}
