/*
 * Watches every particle system on an effect object and its children, keeps them on the object's
 * layer, and destroys the object once all of them have finished. OnStoped then notifies the owner.
 */
using UnityEngine;

public class particleHelper : MonoBehaviour {

	public delegate void VoidCallback();

	private ParticleSystem[] particles;
	public float timeout = 0.0f;
	public VoidCallback OnStoped;
	public int layer {
		get {
			return gameObject.layer;
		}
		// Before Start runs, particles is null and only the root layer changes. Start later copies
		// that layer onto every cached system.
		set {
			gameObject.layer = value;
			if (particles != null) {
				for (int i = 0; i < particles.Length; i++) {
					particles[i].gameObject.layer = value;
				}
			}
		}
	}

	void Start() {
		ParticleSystem main = GetComponent<ParticleSystem>();
		ParticleSystem[] subs = GetComponentsInChildren<ParticleSystem>();

		// With a root system, it goes first in the list, followed by the systems found in the
		// children.
		if (main == null) {
			particles = subs;
		}
		else {
			particles = new ParticleSystem[subs.Length + 1];
			particles[0] = main;
			subs.CopyTo(particles, 1);
		}
		for (int i = 0; i < particles.Length; i++) {
			particles[i].gameObject.layer = gameObject.layer;
		}
	}

	// Update is called once per frame
	void Update () {
		// A single live system keeps the object alive for this frame. An empty list destroys it on
		// the first Update.
		for (int i = 0; i < particles.Length; i++) {
			if (particles[i].IsAlive()) {
				return;
			}
		}

		// Destroy takes effect at the end of the frame, so OnStoped still runs while the object
		// exists.
		Destroy(gameObject);
		if (OnStoped != null) {
			OnStoped();
		}
	}	
}
