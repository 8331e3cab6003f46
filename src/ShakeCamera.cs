/*
 * After Shake is called, moves the object each frame within shakePower on every axis around the
 * position captured in Start for the set time, then puts it back at that position.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour 
{
    public float shakeTimeInit = 0.8f;
    public float shakePower = 0.2f;
    float shakeLeaveTime;


    Vector3 mBeforeShakePos = Vector3.zero;


    void Start()
    {
        mBeforeShakePos = transform.position;
    }


    void Update()
    {
        if (shakeLeaveTime > 0)
        {
            shakeLeaveTime -= Time.deltaTime;

            transform.position = mBeforeShakePos + new Vector3(Random.Range(-shakePower, shakePower), Random.Range(-shakePower, shakePower), Random.Range(-shakePower, shakePower));

            if (shakeLeaveTime <= 0f)
            {
                transform.position = mBeforeShakePos;
            }
        }
    }

    public bool IsShaking
    {
        get
        {
            return shakeLeaveTime > 0;
        }
    }

    public void Shake()
    {
        // Calling this during a shake restarts the full duration.
        shakeLeaveTime = shakeTimeInit;
    }
 }
