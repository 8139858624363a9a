/*
 * Reveals a set of objects one after another, one every _changeTimer seconds, and runs onFinished
 * when the last one is shown. OnEnable hides all but the first and primes the timer. Update counts
 * the timer down and shows the next object each time it expires. With a zero interval no timer
 * runs, and each enable shows one more object instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroStarActiveController : MonoBehaviour
{
    public GameObject[] controllerGameObject;
    public float        _changeTimer;

    float _timer;
    /// <summary>
    /// Index of the next object to show. Reset to 0 when the sequence ends.
    /// </summary>
    int _controlIndex;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private void OnEnable()
    {
        // Zero interval: one step per enable, without hiding the objects shown earlier.
        if (_changeTimer == 0f)
        {
            controllerGameObject[_controlIndex].SetActive(true);
            _timer = _changeTimer;
            _controlIndex++;
            if (_controlIndex >= controllerGameObject.Length)
            {
                _controlIndex = 0;
                _timer = 0f;
                EventDelegate.Execute(onFinished);
            }
            return;
        }

        for (int i=0; i < controllerGameObject.Length; i++)
        {
            controllerGameObject[i].SetActive(false);
        }

        // Example: with 3 objects at 0.5 seconds, object 0 shows now, object 1 at 0.5 s and object
        // 2 at 1.0 s, when onFinished also runs.
        controllerGameObject[0].SetActive(true);
        _timer = _changeTimer;
        _controlIndex = 1;
    }

    private void Update()
    {
        if (_timer > 0f)
        {
            _timer -= Time.deltaTime;

            if (_timer <= 0f)
            {
                // Reached only when the index was already past the end, as with a single object.
                // In that case onFinished runs one interval after the object appears.
                if (_controlIndex >= controllerGameObject.Length)
                {
                    _controlIndex = 0;
                    _timer = 0f;
                    EventDelegate.Execute(onFinished);
                }
                else
                {
                    controllerGameObject[_controlIndex].SetActive(true);

                    _timer = _changeTimer;

                    _controlIndex++;

                    if (_controlIndex >= controllerGameObject.Length)
                    {
                        _controlIndex = 0;
                        _timer = 0f;
                        EventDelegate.Execute(onFinished);
                    }
                }
            }
        }
    }
}
