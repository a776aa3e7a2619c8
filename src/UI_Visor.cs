/*
 * Drives a crosshair UI made of four arm images tinted by what the linked player aims at, plus hit
 * and kill marker animations. Awake caches the arms and marker templates by child name, and the
 * other methods rely on that cache. Update picks a color state each frame from the player's flags
 * and repaints only when it changes. Rate-limited marker calls animate a clone of a template
 * through a list of shader keyframes, then destroy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

public class UI_Visor : UI_Base
{
    /// <summary>
    /// One keyframe of a marker animation: time is how long the transition into this key lasts and
    /// linearity shapes its easing. The first entry's time and linearity are never read.
    /// </summary>
    [Serializable]
    public class MarkerParams
    {
        public string paramName;
        public float time;
        public float linearity;
        public CircleShaderParams parameters;
    }

    [Space]
    [SerializeField] private Color normalColor;
    [SerializeField] private Color enemyColor;
    [SerializeField] private Color dashLockColor;

    [Header("Hits & Kills Marker")]
    [SerializeField] private MarkerParams[] hitMarkerParameters;
    [SerializeField] private MarkerParams[] killMarkerParameters;

    private RectTransform up;
    private RectTransform down;
    private RectTransform right;
    private RectTransform left;

    private RectTransform hitMarker;
    private RectTransform killMarker;

    /// <summary>
    /// Blend factor for each arm's distance from the centre between minOffset and maxOffset;
    /// OnValidate sets negative values to zero.
    /// </summary>
    [SerializeField] private float spread = 0.1f;

    [SerializeField] private float minOffset = 11f;
    [SerializeField] private float maxOffset = 64f;

    public enum ColorType { Normal, EnemyUnderVisor, DashLock };
    private ColorType curColor = ColorType.Normal;

    /// <summary>
    /// Negative infinity lets the first marker of each kind pass the rate limit.
    /// </summary>
    private float lastHitMarker = Mathf.NegativeInfinity;
    private float lastKillMarker = Mathf.NegativeInfinity;

    private const float MIN_TIME_BETWEEN_MARKERS = 0.1f;

    protected override void Awake()
    {
        base.Awake();
        up = transform.Find("Up").GetComponent<RectTransform>();
        down = transform.Find("Down").GetComponent<RectTransform>();
        right = transform.Find("Right").GetComponent<RectTransform>();
        left = transform.Find("Left").GetComponent<RectTransform>();

        hitMarker = transform.Find("HitMarker").GetComponent<RectTransform>();
        killMarker = transform.Find("KillMarker").GetComponent<RectTransform>();
    }

    protected void Update()
    {
        if (LinkedPlayer.EnemyUnderVisor == null)
        {
            if (curColor != ColorType.Normal)
            {
                SetColor(ColorType.Normal);
            }
        }
        else
        {
            // Lock flags are checked only while an enemy is under the visor, and either one takes
            // priority over the plain enemy color.
            if (LinkedPlayer.EnemyLockable || LinkedPlayer.DashLocked)
            {
                if(curColor != ColorType.DashLock)
                {
                    SetColor(ColorType.DashLock);
                }
            }
            else
            {
                if(curColor != ColorType.EnemyUnderVisor)
                {
                    SetColor(ColorType.EnemyUnderVisor);
                }
            }
        }

    }

    protected void ActualizePoses()
    {
        // Up and right use the positive offset, down and left its negative, and the other axis is
        // zeroed so each arm stays on its axis.
        up.anchoredPosition = up.anchoredPosition.SetY(Utilities.Lerp(minOffset, maxOffset, spread)).SetX(0);
        down.anchoredPosition = down.anchoredPosition.SetY(-Utilities.Lerp(minOffset, maxOffset, spread)).SetX(0);
        right.anchoredPosition = right.anchoredPosition.SetX(Utilities.Lerp(minOffset, maxOffset, spread)).SetY(0);
        left.anchoredPosition = left.anchoredPosition.SetX(-Utilities.Lerp(minOffset, maxOffset, spread)).SetY(0);
    }

    public void SetColor(ColorType color)
    {
        Color col = color == ColorType.Normal ? normalColor : color == ColorType.EnemyUnderVisor ? enemyColor : dashLockColor;
        // Recorded so Update can skip repainting when the state has not changed.
        curColor = color;
        up.GetComponent<Image>().color = col;
        down.GetComponent<Image>().color = col;
        right.GetComponent<Image>().color = col;
        left.GetComponent<Image>().color = col;
    }

    public void PlayHitMarker()
    {
        // Example: a hit marker at 5.0 s blocks further hit markers until after 5.1 s; the hit and
        // kill timers are independent.
        if(Time.time > lastHitMarker + MIN_TIME_BETWEEN_MARKERS)
        {
            StartCoroutine("MarkerCoroutine", false);
            lastHitMarker = Time.time;
        }
    }

    public void PlayKillMarker()
    {
        if (Time.time > lastKillMarker + MIN_TIME_BETWEEN_MARKERS)
        {
            StartCoroutine("MarkerCoroutine", true);
            lastKillMarker = Time.time;
        }
    }

    private IEnumerator MarkerCoroutine(bool killMarker)
    {
        GameObject choosen = killMarker ? this.killMarker.gameObject : hitMarker.gameObject;
        // The clone is placed under the same parent at the template's pose, so overlapping markers
        // animate independently of each other.
        GameObject marker = Instantiate(choosen, choosen.transform.position, choosen.transform.rotation, choosen.transform.parent);

        // A fresh material copy keeps the shader changes off the material shared by the template
        // and other clones.
        Material circleMat = new Material(marker.GetComponent<Image>().material);
        marker.GetComponent<Image>().material = circleMat;

        MarkerParams[] parameters = killMarker ? killMarkerParameters : hitMarkerParameters;

        // Needs at least one keyframe; key 0 is applied at once as the starting state.
        CircleShaderParams.SetShaderWithParams(circleMat, parameters[0].parameters);

        for (int i = 1; i < parameters.Length; i++)
        {
            float count = 0;
            float maxTime = parameters[i].time;
            float progress = 0;
            
            while(count < maxTime)
            {
                // Example: a key with time 0.2 at count 0.05 feeds 0.25 into the easing, which
                // blends the previous key toward this one.
                progress = Utilities.Linearity(count / maxTime, startLinearity : parameters[i].linearity);
                CircleShaderParams.SetShaderWithParams(circleMat, CircleShaderParams.Lerp(parameters[i-1].parameters, parameters[i].parameters, progress));
                yield return new WaitForEndOfFrame();
                count += Time.deltaTime;
            }
        }

        // Snaps to the final key, because each loop exits before progress reaches 1.
        CircleShaderParams.SetShaderWithParams(circleMat, parameters[parameters.Length - 1].parameters);

        // Only the copy and its material are destroyed; the template stays for later markers.
        Destroy(marker);
        Destroy(circleMat);
    }

    private void OnValidate()
    {
        // Awake is re-run so the cached child references exist in the editor before the arms are
        // repositioned and recolored.
        Awake();
        ActualizePoses();
        if (spread < 0) spread = 0;
        SetColor(ColorType.Normal);
    }
}
