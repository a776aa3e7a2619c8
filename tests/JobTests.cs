// One test per job of the game (../shared/jobs.md), played through the arena that example/ builds.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests
{
    [Fact]
    public void Job01_WalkAlongTheYawCappedThenBrake()
    {
        Play.Start();
        Play.Do("Mouse_X=3 30");
        Vector3 start = Play.Player.Body.position;
        Play.Do("W 120");
        Vector3 walked = Play.Player.Body.position - start;
        Assert.True(Vector3.Dot(walked.normalized, Play.Player.CamPivot.forward.SetY(0).normalized) > 0.99f);
        Assert.InRange(Play.Player.R.velocity.SetY(0).magnitude, 6, 10.01f);
        Play.Do("60");
        Assert.True(Play.Player.R.velocity.magnitude < 0.01f);
    }

    [Fact]
    public void Job02_ChargedJumpAirJumpsGlideAndStamina()
    {
        Play.Start();
        Play.Do("Space 1");
        Play.Do("1");
        float tapped = Play.Player.R.velocity.y;
        Play.Do("90");
        Play.Do("Space 40");
        Play.Do("1");
        Assert.True(Play.Player.R.velocity.y > tapped + 5);

        Play.Do("Space 1");
        Play.Do("1");
        Assert.Equal(8, Play.Player.R.velocity.y, 2);
        Assert.Equal(5, Play.Player.CurrentStamina, 2);
        Play.Do("Space 1");
        Play.Do("1");
        Assert.Equal(0, Play.Player.CurrentStamina, 2);
        Play.Do("80");
        Play.Do("Space 1");
        Play.Do("1");
        Assert.InRange(Play.Player.R.velocity.y, 4, 5);

        Play.Do("Space 70");
        Assert.True(Play.Player.R.velocity.y >= -2.01f && Play.Player.R.velocity.y < 0);
        Play.Do("200");
        Assert.True(Play.Player.Grounded);
        Assert.Equal(10, Play.Player.CurrentStamina, 2);
    }

    [Fact]
    public void Job03_DashAlongTheViewThenDashLockHitsAndKills()
    {
        Play.Start(1, tough: true);
        Play.Do("LeftShift 1");
        Assert.True(Play.Player.IsDashing);
        Assert.Equal(25, Vector3.Dot(Play.Player.R.velocity, Play.Player.CamRayPivot.forward), 1);

        e_Being soldier = Play.Await<e_Being>();
        Play.Do("240");
        Play.Face(soldier.BodyPos);
        Assert.True(Play.Player.EnemyLockable);
        float tension = Play.Player.CurrentTension;
        Play.Do("LeftShift 1");
        Assert.True(Play.Player.DashLocked);
        Play.Do("30");
        Assert.Equal(20, soldier.CurrentHealth);
        Assert.True(Play.Player.CurrentTension >= tension + 10);
        Assert.Single(Play.Clones(Game_Manager.FxHolder, "DashImpactFx"));
        Assert.InRange(Play.Player.DashCurrentCooldown, 0.5f, 0.99f);

        Play.Player.Being.AddHealth(-1e6f + 50, null);
        Play.Do("60");
        Play.Face(soldier.BodyPos);
        float health = Play.Player.Being.CurrentHealth;
        Play.Do("LeftShift 1");
        for (int i = 0; i < 30 && !soldier.IsDead; i++) Play.Do("1");
        Assert.Equal(health + 10, Play.Player.Being.CurrentHealth, 3);
        Assert.Equal(1, Play.Player.DashCurrentCooldown);

        Play.Do("240");
        e_Being tank = Play.Find<e_Being>();
        Play.Face(tank.BodyPos);
        Play.Do("W 60");
        Play.Face(tank.BodyPos);
        Play.Do("LeftShift 1");
        Assert.True(Play.Player.DashLocked);
        Play.Hit(tank, 1000);
        Play.Do("150");
        Assert.False(Play.Player.DashLocked);
        Play.Face(2 * Play.Player.Body.position - tank.BodyPos);
        Play.Do("LeftShift 1");
        Assert.True(Play.Player.IsDashing);
    }

    [Fact]
    public void Job04_LookClampsPitchWrapsYawAndShakeSettles()
    {
        Play.Start();
        Play.Do("Mouse_X=3 30");
        Assert.Equal(90, Play.Player.CamPivot.eulerAngles.y, 1);
        Play.Do("Mouse_Y=10 60");
        Assert.Equal(271, Play.Player.CamPivot.localEulerAngles.x, 1);
        Play.Do("Mouse_X=10 30");
        Assert.Equal(30, Play.Player.CamPivot.eulerAngles.y, 1);

        Play.Combat.AddTension(100);
        Play.Do("E 10");
        Assert.True(Quaternion.Angle(Play.Player.Cam_t.localRotation, Quaternion.identity) > 0.05f);
        Play.Do("240");
        Assert.True(Quaternion.Angle(Play.Player.Cam_t.localRotation, Quaternion.identity) < 0.01f);
    }

    [Fact]
    public void Job05_CornAtItsCadencyHitsPushesAndGivesTension()
    {
        Play.Start();
        Play.Do("Mouse_X=6 30");
        Play.Do("Mouse0 60");
        Assert.Equal(5, Play.Clones(Game_Manager.ProjectileHolder, "Corn").Length);

        e_Being soldier = Play.SoldierInRange();
        float tension = Play.Player.CurrentTension;
        Play.Do("Mouse0 1");
        while (soldier.CurrentHealth == 50) Play.Do("1");
        Vector3 from = soldier.LinkedBase.Body.position;
        Play.Do("6");
        Assert.Equal(40, soldier.CurrentHealth);
        Assert.True(Vector3.Dot(soldier.LinkedBase.Body.position - from, from - Play.Player.Body.position) > 0);
        Assert.InRange(Play.Player.CurrentTension - tension, 2, 3);

        Arena.Set((LivingBeing)soldier, "curHealth", 5f);
        tension = Play.Player.CurrentTension;
        Play.Face(soldier.BodyPos);
        Play.Do("Mouse0 6");
        Play.Do("6");
        Assert.True(soldier.IsDead);
        Assert.InRange(Play.Player.CurrentTension - tension, 15 + 2, 18);
    }

    [Fact]
    public void Job06_LaserCostsTensionBurnsEnemiesStopsAtWallAndFades()
    {
        e_Being soldier = Play.SoldierInRange();
        Play.Do("E 10");
        Assert.Equal(p_CombatManager.CombatStateType.Normal, Play.Player.CombatState);

        Play.Do("1");
        Play.Combat.AddTension(100);
        Play.Do("E 10");
        Assert.Equal(p_CombatManager.CombatStateType.Casting, Play.Player.CombatState);
        Assert.Equal(70, Play.Player.CurrentTension, 1);
        Play.Do("30");
        Assert.True(soldier.CurrentHealth < 40);

        Play.Face(new Vector3(0, 2, 30));
        Play.Do("30");
        Assert.InRange(Play.Player.CurrentAbility.LookPoint.z, 28, 29.6f);
        Play.Do("40");
        Material beam = Play.Player.GetComponentInChildren<LaserAttackObject>().GetComponentInChildren<Renderer>().material;
        Assert.InRange(beam.color.a, 0.01f, 0.99f);
        Play.Do("30");
        Assert.Null(Play.Player.GetComponentInChildren<LaserAttackObject>());
        Assert.Equal(p_CombatManager.CombatStateType.Normal, Play.Player.CombatState);
    }

    [Fact]
    public void Job07_ChargedExplosionDrainsTensionAndHitsEachEnemyOnce()
    {
        e_Being soldier = Play.SoldierInRange(false);
        Play.Player.Body.position = soldier.LinkedBase.Body.position + -Vector3.forward * 2.5f;
        Play.Combat.AddTension(100);
        Play.Do("Q 30");
        Assert.InRange(Play.Player.CurrentTension, 100 - 20 - 40 * 0.45f, 100 - 20 - 40 * 0.3f);
        Play.Do("10");
        float radius = Play.Get<float>(Play.Player.GetComponentInChildren<ExplosionAttackObject>(), "radius");
        Assert.InRange(radius, 3.5f, 5);
        Play.Do("60");
        Assert.Equal(50 - Utilities.Lerp(20, 80, (radius - 3) / 5), soldier.CurrentHealth, 1);

        // Tension gained while charging is kept: the full charge explodes, the button still held.
        Play.Combat.AddTension(100);
        Play.Do("Q 60");
        Play.Combat.AddTension(40);
        Play.Do("Q 90");
        Assert.Equal(8, Play.Get<float>(Play.Player.GetComponentInChildren<ExplosionAttackObject>(), "radius"), 2);
        Assert.InRange(Play.Player.CurrentTension, 35, 45);
    }

    [Fact]
    public void Job08_BothAbilityKeysCastTheUltimateOnly()
    {
        Play.Start();
        Play.Combat.AddTension(100);
        Play.Do("Q E 10");
        Assert.Equal(80, Play.Player.CurrentAbility.TensionCost);
        Assert.Equal(20, Play.Player.CurrentTension, 1);
        Play.Do("30");
        Assert.Single(Play.Player.GetComponentsInChildren<LaserAttackObject>());
        Assert.Null(Play.Player.GetComponentInChildren<ExplosionAttackObject>());

        // Keys held past the ultimate's end cast nothing more, nor does their release.
        Play.Do("200");
        Play.Combat.AddTension(100);
        Play.Do("Q E 100");
        Play.Combat.AddTension(80);
        Play.Do("Q E 140");
        Play.Do("10");
        Assert.Equal(p_CombatManager.CombatStateType.Normal, Play.Player.CombatState);
        Assert.Equal(100, Play.Player.CurrentTension, 1);
    }

    [Fact]
    public void Job09_EnemiesFaceTheirTargetAndRetargetALivingPlayer()
    {
        Play.Start(1, "Wireless Controller", tough: true);
        Arena.Set((LivingBeing)Play.All<p_Being>()[1], "maxHealth curHealth", 1e6f, 1e6f);
        e_Visual visual = Play.Await<e_Visual>();
        Play.Do("240");
        Assert.IsType<p_Being>(visual.Target);
        Assert.Equal(visual.Body.position, visual.Visual.position);
        Assert.True(Play.Angle(visual.Body.forward, visual.ToTargetFlat) < 5);

        p_Being target = (p_Being)visual.Target;
        target.AddHealth(-1e6f, new HitSource(HitSource.HitSourceType.Fell));
        Play.Do("120");
        Assert.NotSame(target, visual.Target);
        Assert.False(visual.Target.IsDead);
        Assert.True(Play.Angle(visual.Visual.forward, visual.ToTargetFlat) < 5);
    }

    [Fact]
    public void Job10_SoldierClosesInShootsAndRecoversFromKnockback()
    {
        Play.Start(1, tough: true);
        e_HumanoidIA soldier = Play.Await<e_HumanoidIA>();
        Play.Do("300");
        Assert.False(Play.Get<bool>(soldier, "IsDistant"));
        Assert.Equal(Vector3.zero, soldier.NavMesh.velocity);
        Assert.True(1e6f - Play.Player.Being.CurrentHealth >= 10);
        Assert.NotEqual(Vector3.zero, Play.Player.Body.position.SetY(0));

        Play.Hit(soldier.EnemyBeing, 0, Vector3.up * 6);
        Play.Do("10");
        Assert.False(soldier.NavMesh.enabled);
        Assert.True(soldier.Body.position.y > 0.3f);
        Play.Do("120");
        Assert.True(soldier.NavMesh.enabled);
        Assert.Null(soldier.Body.GetComponent<Rigidbody>());
        Assert.InRange(soldier.Body.position.y, 0, 0.2f);

        Play.Hit(soldier.EnemyBeing, 1000);
        float shot = Play.Get<float>(soldier, "lastShootTime");
        Play.Do("110");
        Assert.Equal(shot, Play.Get<float>(soldier, "lastShootTime"));
    }

    [Fact]
    public void Job11_TankAimsShootsRecoilsAndExplodes()
    {
        Play.Start(2, tough: true);
        e_TankIA tank = Play.Await<e_TankIA>();
        Vector3 rest = tank.CanonBody.localPosition;
        float recoil = 0;
        for (int i = 0; i < 600 && Play.Clones(Game_Manager.ProjectileHolder, "Shell").Length == 0; i++)
            Play.Do("1");
        Assert.NotEmpty(Play.Clones(Game_Manager.ProjectileHolder, "Shell"));
        Assert.True(Quaternion.Angle(tank.CanonPivot.rotation, Quaternion.LookRotation(tank.TargetBodyPos - tank.CanonPivot.position)) < 5);
        for (int i = 0; i < 12; i++) { Play.Do("1"); recoil = Mathf.Max(recoil, rest.z - tank.CanonBody.localPosition.z); }
        Assert.Equal(0.5f, recoil, 1);
        Play.Do("100");
        Assert.InRange(tank.CanonBody.localPosition.z, rest.z - recoil + 0.15f, rest.z);

        Play.Hit(tank.EnemyBeing, 1000);
        float shot = Play.Get<float>(tank, "lastShootTime");
        Play.Do("1");
        Assert.Single(Play.Clones(Game_Manager.FxHolder, "ExplosionFx"));
        Play.Do("110");
        Assert.Equal(shot, Play.Get<float>(tank, "lastShootTime"));
    }

    [Fact]
    public void Job12_HelicopterClimbsFiresAlternatingHomingMissilesAndCrashes()
    {
        Play.Start(3, tough: true);
        e_HelicopterIA heli = Play.Await<e_HelicopterIA>();
        var sides = new System.Collections.Generic.List<float>();
        var seen = new System.Collections.Generic.HashSet<Transform>();
        float turn = 0;
        for (int i = 0; i < 900 && sides.Count < 3; i++)
        {
            Play.Do("1");
            foreach (Transform m in Play.Clones(Game_Manager.ProjectileHolder, "Missile").Where(seen.Add))
            {
                sides.Add(heli.Body.InverseTransformPoint(m.position).x);
                turn = Play.Angle(m.forward, heli.TargetBodyPos - m.position);
            }
        }
        Assert.InRange(heli.Body.position.y, 5, 10);
        Assert.True(sides[0] < 0 && sides[1] > 0 && sides[2] < 0);
        Transform last = seen.Last();
        Play.Do("10");
        Assert.True(!last || Play.Angle(last.forward, heli.TargetBodyPos - last.position) < turn);

        Play.Hit(heli.EnemyBeing, 1000);
        Play.Do("30");
        Assert.True(heli.R.useGravity);
        Assert.NotEqual(Vector3.zero, heli.R.angularVelocity);
        Assert.True(heli.R.velocity.y < 0);
    }

    [Fact]
    public void Job13_DeadEnemyFadesDropsLootAndIsReplaced()
    {
        Play.Start(1, tough: true);
        e_Being soldier = Play.Await<e_Being>();
        Play.Do("60");
        Play.Hit(soldier, 1000);
        Assert.Equal(LayerMask.NameToLayer("DeadThings"), soldier.LinkedBase.Body.gameObject.layer);
        Assert.Equal(2, Play.All<CollectableBase>().Length);
        Play.Do("60");
        Assert.InRange(soldier.GetComponentInChildren<Renderer>().material.color.a, 0.4f, 0.6f);
        Assert.Equal(2, Play.All<e_Being>().Length);
        Assert.Equal(1, EnemySpawnManager.curEnemyCount);
        Play.Do("70");
        Assert.False(soldier);
        Assert.Single(Play.All<e_Being>());
    }

    [Fact]
    public void Job14_PickupBobsFliesToThePlayerHealsAndExpires()
    {
        Play.Start();
        CollectableBase pickup = Play.Find<CollectableBase>();
        Vector3 rest = pickup.Visual.localPosition;
        Play.Do("20");
        Assert.True(pickup.Visual.localPosition.y < rest.y);
        Assert.True(pickup.Visual.localEulerAngles.y > 10);

        Play.Player.Being.AddHealth(-10, null);
        Play.Face(pickup.transform.position);
        Play.Do("W 50");
        Assert.False(pickup);
        Assert.Equal(100, Play.Player.Being.CurrentHealth);
        Assert.Single(Play.Clones(Game_Manager.FxHolder, "PickupFx"));

        Play.Start();
        pickup = Play.Find<CollectableBase>();
        Play.Do("3540");
        Assert.True(pickup);
        Play.Do("80");
        Assert.False(pickup);
    }

    [Fact]
    public void Job15_DeathOrFallReloadsTheArenaAndReviveHeals()
    {
        Play.Start();
        p_Being first = Play.Find<p_Being>();
        first.AddHealth(-60, null);
        Play.Do("revive");
        Assert.Equal(100, first.CurrentHealth);
        first.AddHealth(-100, null);
        Play.Do("1");
        Assert.False(first);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        p_Being second = Play.Find<p_Being>();
        Play.Player.Body.position = Vector3.down * 11;
        Play.Do("2");
        Assert.False(second);

        Play.Start(0, "Wireless Controller");
        p_Being[] players = Play.All<p_Being>();
        players[0].LinkedBase.Body.position = Vector3.down * 11;
        Play.Do("2");
        Assert.True(players[0] && players[0].IsDead);
        players[1].LinkedBase.Body.position = Vector3.down * 11;
        Play.Do("2");
        Assert.False(players[1]);
    }

    [Fact]
    public void Job16_CrosshairColoursAndHitAndKillMarkers()
    {
        e_Being soldier = Play.SoldierInRange(false);
        Transform visor = Play.Player.GetComponentInChildren<UI_Visor>().transform;
        UnityEngine.UI.Image arm = visor.Find("Up").GetComponent<UnityEngine.UI.Image>();
        Assert.Equal(Color.white, arm.color);
        Play.Do("Mouse_X=6 30");
        Play.Do("LeftShift 1");
        Play.Do("30");
        Play.Face(soldier.BodyPos);
        Assert.Equal(new Color(1, 0, 0), arm.color);
        Play.Do("120");
        Play.Face(soldier.BodyPos);
        Assert.Equal(new Color(0, 1, 1), arm.color);

        for (int i = 0; i < 60 && soldier.CurrentHealth == 50; i++) Play.Do("Mouse0 1");
        Assert.Single(Play.Clones(visor, "HitMarker"));
        Play.Do("30");
        Assert.Empty(Play.Clones(visor, "HitMarker"));
        Arena.Set((LivingBeing)soldier, "curHealth", 1f);
        Play.Face(soldier.BodyPos);
        for (int i = 0; i < 60 && !soldier.IsDead; i++) Play.Do("Mouse0 1");
        Assert.Single(Play.Clones(visor, "KillMarker"));
        Play.Do("60");
        Assert.Empty(Play.Clones(visor, "KillMarker"));
    }

    [Fact]
    public void Job17_PauseMenuStopsTimeResumesAndExits()
    {
        Play.Start();
        Canvas menu = Play.Find<UI_PauseMenu>().GetComponent<Canvas>();
        Play.Do("Escape 1");
        Assert.True(menu.enabled);
        float time = Time.time;
        Play.Do("W 30");
        Assert.Equal(time, Time.time);
        Assert.Equal(Vector3.zero, Play.Player.Body.position.SetY(0));
        Play.Do("click Options");
        Assert.True(menu.enabled);
        Play.Do("click Resume");
        Assert.False(menu.enabled);
        Play.Do("10");
        Assert.True(Time.time > time);
        Play.Do("Escape 1");
        Play.Do("click Exit");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Play.All<p_Being>());
    }

    [Fact]
    public void Job18_APadDrivesTheSecondPlayer()
    {
        Play.Start(0, "Wireless Controller");
        p_MovementController pad = Play.All<p_MovementController>()[1];
        Play.Do("Joystick1AxisY=-1 30");
        Assert.True(pad.Body.position.z > 1);
        Assert.Equal(0, Play.Player.Body.position.z, 2);
        Play.Do("Joystick1Button6 2");
        Assert.Equal(p_CombatManager.CombatStateType.Shooting, pad.CombatState);
        pad.CM.AddTension(100);
        Play.Do("30");
        Play.Do("Joystick1Button5 2");
        Assert.Equal(p_CombatManager.CombatStateType.Normal, pad.CombatState);
        Play.Do("1");
        Assert.Equal(p_CombatManager.CombatStateType.Casting, pad.CombatState);
        Play.Do("150");
        Play.Do("Joystick1Button4 5");
        Assert.Equal(p_CombatManager.CombatStateType.Normal, pad.CombatState);
        Play.Do("Joystick1Button4 5");
        Assert.Equal(p_CombatManager.CombatStateType.Casting, pad.CombatState);
    }

    [Fact]
    public void Job19_AnEffectFadesItsLightAndExpires()
    {
        Play.Start();
        Play.Find<CollectableBase>().Magnet(Play.Find<p_Being>());
        Play.Do("10");
        Transform fx = Play.Clones(Game_Manager.FxHolder, "PickupFx").Single();
        Light light = fx.GetComponentInChildren<Light>();
        float before = light.intensity;
        Play.Do("20");
        Assert.InRange(light.intensity, 0.1f, before - 0.5f);
        Play.Do("30");
        Assert.Equal(0, light.intensity, 1);
        Play.Do("20");
        Assert.False(fx);
    }

    [Fact]
    public void Job20_TheBodysCollisionReachesTheHelicopterRoot()
    {
        Play.Start(3, tough: true);
        e_HelicopterIA heli = Play.Await<e_HelicopterIA>();
        Play.Do("300");
        Play.Hit(heli.EnemyBeing, 1000);
        int frames = 0;
        while (Play.Clones(Game_Manager.FxHolder, "ExplosionFx").Length == 0 && frames++ < 300)
            Play.Do("1");
        Assert.InRange(frames, 1, 150);
        Assert.True(heli.Body.position.y < 1);
        Play.Do("180");
        Assert.Equal(3, Play.All<e_Being>().Count(e => !e.IsDead));
    }

    [Fact]
    public void Job21_GridHelpers()
    {
        Play.Start();
        Transform a = Play.Player.Body, b = Play.Player.Visual;
        Assert.True(ProGrids.PGExtensions.Contains(new[] { a, b }, b));
        Assert.False(ProGrids.PGExtensions.Contains(new[] { a }, b));
        Assert.Equal(6, ProGrids.PGExtensions.Sum(new Vector3(1, 2, 3)));
        Camera cam = Play.Player.Cam;
        Assert.True(ProGrids.PGExtensions.InFrustum(cam, cam.transform.position + cam.transform.forward * 10));
        Assert.False(ProGrids.PGExtensions.InFrustum(cam, cam.transform.position - cam.transform.forward * 10));
    }
}
