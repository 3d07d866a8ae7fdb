/*
 * Repeatedly plays the "test1" animation: it waits a random 180–1999 seconds, plays the animation
 * and enables the audio source, waits the same time again, stops it, then starts a new coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class planetest1 : MonoBehaviour
{
    public Animation animation;
    public AudioSource audio;
    void Start()
    {
        animation = GetComponent<Animation>();
        audio = GetComponent<AudioSource>();
        StartCoroutine(MyCoroutine());
    }
    void RepeatMyCoroutine()
    {
        StartCoroutine(MyCoroutine());
    }
    IEnumerator MyCoroutine()
    {
        int wait_time = Random.Range(180, 2000);
        yield return new WaitForSeconds(wait_time);
        print("I waited for " + wait_time + "sec");

        animation.Play("test1");
        audio.enabled = true;


        // The same wait_time is reused, so play time equals the delay before it.
        yield return new WaitForSeconds(wait_time);
        print("I waited for " + wait_time + "sec");
        animation.Stop("test1");
        RepeatMyCoroutine();


        yield return null;
    }
}
