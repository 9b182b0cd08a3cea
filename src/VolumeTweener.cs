/*
 * Fades the volume of an AudioSource on the same GameObject. ChangeTo, run as a coroutine, waits
 * for its delay and then records the start time, start volume and target. Update then interpolates
 * over `time` seconds.
 */
using UnityEngine;
using System.Collections;

public class VolumeTweener : MonoBehaviour {
    public float time;

    private AudioSource source;
    private float startTime;
    private float startVolume;
    private float targetVolume = 1.0f;

	// Use this for initialization
	void Start () {
        this.source = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
        if (this.targetVolume != this.source.volume) {
            // Lerp clamps its fraction to 0..1, so after `time` seconds the volume equals the
            // target and updates stop. For example, going from 0.2 to 1 with time 2 gives 0.6
            // after 1 s.
            this.source.volume = Mathf.Lerp(this.startVolume, this.targetVolume, (Time.time - this.startTime) / this.time);
        }
	}

    public IEnumerator ChangeTo(float volume, float delay) {
        yield return new WaitForSeconds(delay);
        this.startTime = Time.time;
        this.startVolume = this.source.volume;
        this.targetVolume = volume;
    }
}
