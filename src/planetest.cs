/*
 * Repeatedly plays the "test" animation: it waits a random 60–499 seconds, plays the animation and
 * enables the audio source, waits 60–1999 seconds, stops the animation, then starts a new
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class planetest : MonoBehaviour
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
        int wait_time = Random.Range(60, 2000);
        int start_wait_time = Random.Range(60, 500);
        yield return new WaitForSeconds(start_wait_time);
        print("I waited for " + start_wait_time + "sec");

        animation.Play("test");
        audio.enabled = true;


        yield return new WaitForSeconds(wait_time);
        print("I waited for " + wait_time + "sec");
        animation.Stop("test");
        // Each new coroutine draws fresh random delays.
        RepeatMyCoroutine();


        yield return null;
    }
}
