/*
 * Each time the object is enabled, waits a random 0 to 0.75 seconds, then turns on its Animator at
 * a random speed between 1 and 1.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardAnimation : MonoBehaviour {

    float delay;
    float Speed;
    private void OnEnable()
    {
        StartCoroutine("StartAnim");
    }
    IEnumerator StartAnim()
    {
        delay = Random.Range(0.0f, 0.75f);
        Speed = Random.Range(1.0f, 1.5f);
        yield return new WaitForSeconds(delay);
        GetComponent<Animator>().enabled=true;
        GetComponent<Animator>().speed = Speed;
    }
}
