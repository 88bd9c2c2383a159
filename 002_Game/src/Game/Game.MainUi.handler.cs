/*
 * Drives the main screen: on start it fills the gladiator list from the player's gladiators, and
 * its button handlers send an arena request, switch procedure, open the gladiator or market
 * panels, or run location work. Location work takes two steps that share the latitude and
 * longitude fields. getLonglat overwrites them from the device, and onSendRequestClicked later
 * builds a geocoder query from whatever they hold, so without a prior device read the query uses
 * the starting coordinates. Both steps run as coroutines whose results land in the place and data
 * labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class mainUiHandler : MonoBehaviour {

        public gladiatorList list;

        public UILabel place;
        public UILabel data;

        public GameObject mGladiatorInfo;
        public GameObject mSlaveMarket;
        /// <summary>
        /// Starting coordinates for the geocoder query until getLonglat replaces them with a device
        /// fix.
        /// </summary>
        float longitude = 116.23f;
        float latitude = 39.909f;

    	// Use this for initialization
    	void Start () {
            Dictionary<ulong, GladiatorData> gladiators = Game.player.getGladiators();

            // One list row per gladiator, passing name, speed, attack and then the HP of head,
            // body, arm and leg in that order.
            foreach (KeyValuePair<ulong, GladiatorData> kvp in gladiators)
            {
                list.addGladiatorToList(kvp.Value.name, kvp.Value.speed, kvp.Value.attack, kvp.Value.getPartHp(GladiatorData.BodyPart.Head), kvp.Value.getPartHp(GladiatorData.BodyPart.Body), kvp.Value.getPartHp(GladiatorData.BodyPart.Arm), kvp.Value.getPartHp(GladiatorData.BodyPart.Leg), false);
            }
    	}
    	
    	// Update is called once per frame
    	void Update () {
    	
    	}

        public void onEnterArenaClicked()
        {
            Debug.Log("enter arena");
            Beltefen.ArenaRequest msg = new Beltefen.ArenaRequest();
            Game.network.Send(msg, 20, null);
        }

        public void onEnterEquiptShowClicked()
        {
            Game.procedure.ChangeProcedure("show", "show");
        }

        public void onEnterHomeClicked()
        {
            Game.procedure.ChangeProcedure("home", "home");
        }

        public void onSendRequestClicked() {
            // The location parameter puts latitude before longitude.
            string str = Config.mapServer + "geocoder?output=json&location=" + latitude + "," + longitude + "&key=YOUR_BAIDU_API_KEY";
            WWW www = new WWW(str);
            StartCoroutine(WaitForRequest(www));
        }

        public void onGotLonglatClicked()
        {
            StartCoroutine(getLonglat());
        }

        IEnumerator getLonglat()
        {
            if (!Input.location.isEnabledByUser)
            {
                place.text = "!Input.location.isEnabledByUser";
                yield break;
            }
            // Asks for 5 m accuracy and a 5 m update distance; the status polled below stays
            // Initializing until the service reports Running or Failed.
            Input.location.Start(5f,5f);

            // Polls once a second for up to 20 seconds and appends a dot each time, so the label
            // grows from "Getting" to "Getting...." while waiting.
            int maxWait = 20;
            place.text = "Getting";
            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
            {
                yield return new WaitForSeconds(1f);
                maxWait--;
                place.text += ".";
            }

            if (maxWait < 1)
            {
                print("Timed out");
                place.text = "timed out";
                yield break;
            }

            if (Input.location.status == LocationServiceStatus.Failed)
            {                
                place.text = "Unable to determine device location";
                print("Unable to determine device location");
                yield break;
            }            
            else
            {
                // Storing the fix in the fields is what lets a later geocoder request use the
                // device position; the service is stopped only after lastData has been read.
                longitude = Input.location.lastData.longitude;
                latitude = Input.location.lastData.latitude;
                data.text = "latitude: " + Input.location.lastData.latitude + " longitude: " + Input.location.lastData.longitude + " altitude: " + 
                    Input.location.lastData.altitude + " accuracy: " + Input.location.lastData.horizontalAccuracy + " timestamp: " + Input.location.lastData.timestamp;
                Input.location.Stop();
            }        
        }

        IEnumerator WaitForRequest(WWW www)
        {
            // Yielding on the WWW suspends the coroutine until the download finishes or fails.
            yield return www;

            if (www.error == null)
            {
            	Debug.Log("WWW Ok!: " + www.text);

                SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(www.text);
                Debug.Log(N["result"]["addressComponent"]["city"].Value);
                // On success the place label shows the formatted address; on error it shows the
                // error text instead.
                place.text = (string)N["result"]["formatted_address"];
            }
            else
            {
				Debug.Log("WWW Error: " + www.error);
                place.text = www.error;
            }
        }

        public void onGladiatorClicked()
        {
            mGladiatorInfo.SetActive(true);
        }

        public void onSlaveMarketClicked()
        {
            mSlaveMarket.SetActive(true);
        }
    }

}
