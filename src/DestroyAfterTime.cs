/*
 * Destroys its GameObject a set time after Start and can fade child lights out first. Start
 * launches one fade coroutine for each option of type Lights, then schedules the destroy; each
 * coroutine scales a child Light's intensity linearly down from its starting value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

#pragma warning disable 0649

[Serializable]
public class FadeOption
{
    public FadeType type;
    public float time;
}

public class DestroyAfterTime : MonoBehaviour
{
    [SerializeField] private float time = 0.05f;
    [SerializeField] private FadeOption[] fadeOptions;

    // Start is called before the first frame update
    void Start()
    {
        foreach(FadeOption option in fadeOptions)
        {
            switch (option.type)
            {
                case FadeType.Lights:
                    StartCoroutine(LightFade(option.time));
                    break;
            }
        }

        // The destroy is scheduled on its own timer, so a fade longer than time is cut off when
        // the object goes away.
        Destroy(gameObject, time);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator LightFade(float time)
    {
        Light light = GetComponentInChildren<Light>();

        if(light != null)
        {
            float baseIntensity = light.intensity;
            float count = 0;

            while (count <= time)
            {
                // Example: time 2 and count 0.5 give (2 - 0.5) / 2 = 75% of the base intensity.
                light.intensity = baseIntensity * ((time - count) / time);
                yield return new WaitForEndOfFrame();
                count += Time.deltaTime;
            }
        }
    }
}
