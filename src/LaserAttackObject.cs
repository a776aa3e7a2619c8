/*
 * Aims a beam each call and sphere-casts along it, stopping the visible tube at the first static
 * collider. It places one impact marker at that stop and one at each nearer hit, cloning or
 * removing copies of the "Impact" child to match. Damage and knockback are multiplied by
 * Time.deltaTime, so calling it once per frame makes them per-second rates. Alpha is driven
 * through one material copy that every base renderer shares.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LaserAttackObject : AttackObjectBase
{
    /// <summary>
    /// Used both as the sphere-cast radius and as the forward offset of each impact marker along
    /// the beam.
    /// </summary>
    [SerializeField] private float collisionRadius;
    private Transform tube;
    private List<Transform> impacts;
    private Material laserMat;

    protected override void Awake()
    {
        base.Awake();

        tube = transform.Find("LaserTube");
        impacts = new List<Transform>();
        // impacts[0] is the template child; it is only ever deactivated, never destroyed, so new
        // markers can always be cloned from it.
        impacts.Add(transform.Find("Impact"));

        // A copy of the tube's material is made so that fading this laser's alpha leaves other
        // users of the shared material unchanged.
        laserMat = new Material(tube.GetComponent<Renderer>().material);
        foreach(Renderer r in baseRenderers)
        {
            r.material = laserMat;
        }
    }

    public void SetTransform(Vector3 start, Vector3 dir, out Vector3 impactPoint)
    {
        transform.position = start;
        transform.rotation = Quaternion.LookRotation(dir);

        // Hits are sorted by distance so that the scans below run from nearest to farthest, up to
        // 100 units.
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, collisionRadius, dir, 100, whatIsCollider).OrderBy(h => h.distance).ToArray();

        if(hits.Length == 0)
        {
            tube.localScale = Vector3.one.SetZ(100);

            for(int i = impacts.Count - 1; i > 0; i--)
            {
                Destroy(impacts[i].gameObject);
                impacts.RemoveAt(i);
            }
            impacts[0].gameObject.SetActive(false);
            impactPoint = transform.position + dir * 100;
        }
        else
        {
            // With no static hit the beam ends at the farthest hit. For example, hits [enemy,
            // wall, enemy2] give index 1, and enemy2 is neither marked nor damaged.
            int index = hits.Length - 1;

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject.isStatic)
                {
                    index = i;
                    break;
                }
            }

            SetImpactTransform(impacts[0], hits[index]);
            tube.localScale = Vector3.one.SetZ(Vector3.Distance(tube.position, impacts[0].position));

            // The pool is resized to index + 1 markers: one for the stopping hit and one for each
            // nearer hit.
            if (impacts.Count > index + 1)
            {
                for (int i = impacts.Count - 1; i > index; i--)
                {
                    Destroy(impacts[i].gameObject);
                    impacts.RemoveAt(i);
                }
            }
            else if (impacts.Count < index + 1)
            {
                for (int i = impacts.Count; i <  index + 1; i++)
                {
                    impacts.Add(Instantiate(impacts[0].gameObject, transform).transform);
                }
            }

            // The collider that stops the beam is damaged as well.
            ApplyHit(hits[index].collider.transform);

            for(int i = index - 1; i >= 0; i--)
            {
                // The nearest hits are placed last: hits[index-1] goes to impacts[1], and hits[0]
                // goes to impacts[index].
                SetImpactTransform(impacts[index - i], hits[i]);
                ApplyHit(hits[i].collider.transform);
            }

            impactPoint = hits[index].point;
        }
    }

    private void SetImpactTransform(Transform impact, RaycastHit hit)
    {
        impact.gameObject.SetActive(true);
        // The marker is lifted 0.2 off the surface, then snapped onto the beam axis by zeroing
        // local x and y, and moved collisionRadius forward along the beam.
        impact.position = hit.point + hit.normal * 0.2f;
        impact.localPosition = impact.localPosition.SetX(0).SetY(0).AddZ(collisionRadius);
        impact.rotation = Quaternion.LookRotation(hit.normal);
    }

    public override void SetAlpha(float a)
    {
        laserMat.color = laserMat.color.SetA(a);
    }

    private void ApplyHit(Transform objectHit)
    {
        e_Being enemy;
        if (enemy = objectHit.GetComponentInParent<e_Being>())
        {
            // Enemies are found through the collider's parents; the projectile check only runs
            // when no enemy was found and looks at the object itself.
            enemy.TakeHit(owner, new HitSource(HitSource.HitSourceType.Ability, Ability), damages * Time.deltaTime, transform.forward, knockbackForce * Time.deltaTime);
        }
        else
        {
            prjc_Base prjc;
            if (prjc = objectHit.GetComponent<prjc_Base>())
            {
                prjc.Death();
            }
        }
    }
}
