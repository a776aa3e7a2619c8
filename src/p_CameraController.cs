/*
 * Rotates the player camera from view input and layers two independent shake offsets onto its
 * local rotation. Update turns the stored pitch and yaw into CamPivot angles. LateUpdate moves the
 * pivot to the top of the body collider and eases Cam_t toward the product of shakeOffset and
 * feedbackShakeOffset. Shake drives the first offset and FeedbackShake the second, both through
 * ShakeCoroutine. The hit-success messages from LivingBeing.TakeHit choose a feedback preset by
 * whether the hit being died.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class p_CameraController : p_Base
{
    [SerializeField] private Vector2 sensitivity;
    [SerializeField] private float lerpSpeed = 0.3f;
    [SerializeField] private float bodyCollMaxYOffset = -0.05f;
    [SerializeField] CameraShakeParameters hitFeedback,killFeedback,dashFeedback,dashKillFeedback;

    Vector3 eulerRot = Vector3.zero;
    Quaternion shakeOffset = Quaternion.identity,feedbackShakeOffset = Quaternion.identity;
    Coroutine shakeCoroutine,feedbackShakeCoroutine;

    protected void Update()
    {
        RotationHandler();
    }

    protected void RotationHandler()
    {
        if (Master == null) return;
        // Input is scaled by frame time and then by per-axis sensitivity: y input drives pitch and
        // x input drives yaw.
        Vector2 rotInput = Master.ViewInput * Time.deltaTime;

        // Pitch is passed bounds of -89 and 89, short of straight up or down; yaw gets 0 and 360
        // with the last flag set to true.
        eulerRot.x = Utilities.Limit(eulerRot.x - rotInput.y * sensitivity.y,-89,89,false);
        eulerRot.y = Utilities.Limit(eulerRot.y + rotInput.x * sensitivity.x,0,360,true);

        CamPivot.localEulerAngles = eulerRot;
    }

    protected void LateUpdate()
    {
        // Done in LateUpdate so the pivot follows the body after this frame's movement, at the
        // collider's height plus bodyCollMaxYOffset above the body position.
        CamPivot.position = Body.position.SetY(Body.position.y + BodyColl.height + bodyCollMaxYOffset);
        // Blends 20 percent toward the combined shake each frame, so offsets ease in and out
        // instead of snapping.
        Cam_t.localRotation = Quaternion.Lerp(Cam_t.localRotation,(shakeOffset * feedbackShakeOffset),0.2f);
    }


    

    private void OnDashHitSuccessful(HitSource source)
    {
        if(!source.hitBeing.IsDead)
            FeedbackShake(dashFeedback);
        else
            FeedbackShake(dashKillFeedback);
    }

     private void OnProjectileHitSuccessful(HitSource source)
    {
        if(!source.hitBeing.IsDead)
            FeedbackShake(hitFeedback);
        else
            FeedbackShake(killFeedback);
    }

    public void FeedbackShake(CameraShakeParameters parameters)
    {
        
        // A new feedback shake replaces a running one. Shake does not stop earlier shakes, so
        // overlapping ones all write shakeOffset.
        if(feedbackShakeCoroutine != null)
            StopCoroutine(feedbackShakeCoroutine);

        feedbackShakeCoroutine = StartCoroutine(ShakeCoroutine(parameters.intensity,parameters.duration,parameters.linearity,ShakeQuaternion.Feedback));
    }

    public void Shake(CameraShakeParameters parameters)
    {
        Shake(parameters.intensity,parameters.duration,parameters.linearity);
    }

    public void Shake(float intensity,float duration,float linearity)
    {
        shakeCoroutine = StartCoroutine(ShakeCoroutine(intensity,duration,linearity,ShakeQuaternion.Shake));
    }


    IEnumerator ShakeCoroutine(float intensity,float duration,float linearity, ShakeQuaternion quaternionType = ShakeQuaternion.Shake)
    {
        float count = 0, progress = 0;

        while (count < duration)
        {
            // progress falls from 1 to 0 over duration: with linearity 2 at half time it is 0.25.
            // A linearity of zero or less keeps full strength.
            if(linearity > 0)
                progress = Mathf.Pow(1 - (count / duration), linearity);
            else
                progress = 1f;
                
            // Each step picks a random direction whose length is 75 to 100 percent of intensity,
            // scaled by progress, and uses it as pitch and yaw degrees.
            Vector2 randomDir = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(intensity * 0.75f,intensity) * progress;

            if(quaternionType == ShakeQuaternion.Shake)
                shakeOffset = Quaternion.Euler(randomDir.x,randomDir.y,0);
            else
                feedbackShakeOffset = Quaternion.Euler(randomDir.x,randomDir.y,0);

            // Each step waits two frames, so the offset changes every other frame.
            yield return null;
            count += Time.deltaTime;
            yield return null;
            count += Time.deltaTime;
        }

        // Resets to identity at the end, since LateUpdate keeps blending toward whatever value is
        // stored.
        if(quaternionType == ShakeQuaternion.Shake)
            shakeOffset = Quaternion.Euler(Vector3.zero);
        else
            feedbackShakeOffset = Quaternion.Euler(Vector3.zero);
    }

    [System.Serializable] public class CameraShakeParameters
    {
        public float intensity,duration,linearity;

        public CameraShakeParameters(float i,float d,float l) { intensity = i; duration = d; linearity = l; }

        /// <summary>
        /// Interpolates each field separately between two presets.
        /// </summary>
        public static CameraShakeParameters Lerp(CameraShakeParameters a,CameraShakeParameters b,float t)
        {
            return new CameraShakeParameters(Utilities.Lerp(a.intensity,b.intensity,t),Utilities.Lerp(a.duration,b.duration,t),Utilities.Lerp(a.linearity,b.linearity,t));
        }
    }

    enum ShakeQuaternion
    {
        Shake,
        Feedback
    }



}
