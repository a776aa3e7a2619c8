// The rules the jobs rest on, related cases grouped, played through the arena where they live.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void MovementLimits_HorizontalCapFallUntouchedDashDecayAndSideBrake()
    {
        Play.Start();
        Play.Do("Space 40");
        float flat = 0, fall = 0;
        for (int i = 0; i < 140; i++)
        {
            Play.Do("W 1");
            flat = Mathf.Max(flat, Play.Player.R.velocity.SetY(0).magnitude);
            fall = Mathf.Min(fall, Play.Player.R.velocity.y);
        }
        Assert.InRange(flat, 7, 8.01f);
        Assert.True(fall < -9);

        Play.Do("120");
        Play.Do("LeftShift W 1");
        while (Play.Player.IsDashing) Play.Do("W 1");
        Play.Do("W 1");
        Assert.InRange(Play.Player.R.velocity.SetY(0).magnitude, 6.5f, 7.9f);

        Play.Do("60");
        Play.Do("D 60");
        float side = Play.Player.R.velocity.x;
        Play.Do("W 1");
        Assert.InRange(Play.Player.R.velocity.x, side - 1, side - 0.2f);
        Play.Do("W 60");
        Assert.Equal(0, Play.Player.R.velocity.x, 1);
    }

    class Recorder : MonoBehaviour
    {
        public readonly List<string> messages = new List<string>();
        void OnKill(HitSource source) => messages.Add("OnKill");
        void OnProjectileHitSuccessful(HitSource source) => messages.Add("OnProjectileHitSuccessful");
    }

    [Fact]
    public void LivingBeing_HealthClampedDeathAtExactlyZeroKillBeforeHit()
    {
        Play.Start(1);
        e_Being soldier = Play.Await<e_Being>();
        Recorder recorder = Play.Player.gameObject.AddComponent<Recorder>();
        Play.Player.Being.AddHealth(50, null);
        Assert.Equal(100, Play.Player.Being.CurrentHealth);

        Play.Hit(soldier, 49.5f);
        Assert.False(soldier.IsDead);
        Assert.Equal(new[] { "OnProjectileHitSuccessful" }, recorder.messages);
        Play.Hit(soldier, 0.5f);
        Assert.True(soldier.IsDead);
        Assert.Equal(0, soldier.CurrentHealth);
        Assert.Equal(LayerMask.NameToLayer("DeadThings"), soldier.gameObject.layer);
        Assert.Equal(new[] { "OnProjectileHitSuccessful", "OnKill", "OnProjectileHitSuccessful" }, recorder.messages);
    }

    [Fact]
    public void RangeHysteresis_EntersBelowTheRangeLeavesAboveItsFactor()
    {
        Play.Start(1, tough: true);
        e_HumanoidIA soldier = Play.Await<e_HumanoidIA>();
        soldier.NavMesh.enabled = false;
        float range = Play.Get<float>(soldier, "curTargetRange");
        bool DistantAt(float distance)
        {
            Play.Player.Body.position = soldier.Body.position + Vector3.forward * distance;
            Play.Player.R.velocity = Vector3.zero;
            Play.Do("2");
            return Play.Get<bool>(soldier, "IsDistant");
        }
        Assert.True(DistantAt(range * 1.1f));
        Assert.False(DistantAt(range * 0.95f));
        Assert.False(DistantAt(range * 1.1f));
        Assert.True(DistantAt(range * 1.3f));
    }

    [Fact]
    public void LootRoll_ZeroNeverDropsHundredAlwaysDrops()
    {
        GameObject never = new GameObject("never"), always = new GameObject("always");
        var table = Arena.Set(new e_Being.LootTable(), "loots", new object[] { new[] {
            Arena.Set(new e_Being.LootParameters(), "loot chance", never, 0f),
            Arena.Set(new e_Being.LootParameters(), "loot chance", always, 100f) } });
        for (int i = 0; i < 50; i++)
            Assert.Equal(new[] { always }, table.GetRandomLoots());
    }

    [Fact]
    public void Tension_ShootingReturnsToNormalCastingBlocksShootingAndRegenKillScaledByAbility()
    {
        e_Being soldier = Play.SoldierInRange();
        Play.Do("Mouse0 1");
        Assert.Equal(p_CombatManager.CombatStateType.Shooting, Play.Player.CombatState);
        Play.Do("10");
        Assert.Equal(p_CombatManager.CombatStateType.Normal, Play.Player.CombatState);

        Play.Combat.AddTension(100);
        Play.Do("Mouse0 E 10");
        Assert.Equal(p_CombatManager.CombatStateType.Casting, Play.Player.CombatState);
        Assert.Equal(70, Play.Player.CurrentTension, 1);
        Arena.Set((LivingBeing)soldier, "curHealth", 1f);
        float tension = Play.Player.CurrentTension;
        int corn = Play.Clones(Game_Manager.ProjectileHolder, "Corn").Length;
        Play.Do("Mouse0 30");
        Assert.True(soldier.IsDead);
        Assert.Equal(tension + 15 * 0.1f, Play.Player.CurrentTension, 3);
        Assert.True(Play.Clones(Game_Manager.ProjectileHolder, "Corn").Length <= corn);
    }

    [Fact]
    public void Pads_NameLengthPicksTheMappingTriggersAreButtonsComboCastsUltimateOnly()
    {
        Play.Start(0, "Controller (XBOX 360 For Windows)");
        p_MovementController pad = Play.All<p_MovementController>()[1];
        Play.Do("10");
        Assert.Equal(0, pad.Body.position.y, 2);
        Play.Do("Joystick1Button6 5");
        Assert.Equal(p_CombatManager.CombatStateType.Normal, pad.CombatState);
        Play.Do("Joystick1Axis9=1 5");
        Assert.Equal(p_CombatManager.CombatStateType.Shooting, pad.CombatState);
        Play.Do("Joystick1Axis10=1 20");
        Play.Do("1");
        Assert.True(pad.R.velocity.y > 5);

        Play.Do("120");
        pad.CM.AddTension(100);
        Play.Do("Joystick1Button4 Joystick1Button5 5");
        Assert.Equal(80, pad.CurrentAbility.TensionCost);
        Assert.Equal(20, pad.CurrentTension, 1);
    }

    [Fact]
    public void Projectiles_PassTheirSideAndDashersAbilitiesDestroyThem()
    {
        Play.Start();
        Play.Do("Mouse0 1");
        Transform corn = Play.Clones(Game_Manager.ProjectileHolder, "Corn").Single();
        corn.GetComponent<Rigidbody>().velocity = Vector3.zero;
        corn.position = Play.Player.Being.BodyPos;
        Play.Do("5");
        Assert.True(corn);
        Assert.Equal(100, Play.Player.Being.CurrentHealth);

        corn.position = Play.Player.BulletSpawn.position + Play.Player.CamRayPivot.forward * 5;
        Play.Combat.AddTension(100);
        Play.Do("E 10");
        Assert.False(corn);

        Play.Do("150");
        Play.Do("Mouse0 1");
        corn = Play.Clones(Game_Manager.ProjectileHolder, "Corn").Single();
        corn.GetComponent<Rigidbody>().velocity = Vector3.zero;
        corn.position = Play.Player.Body.position + Vector3.right * 2;
        Play.Do("Q 1");
        Play.Do("20");
        Assert.False(corn);

        Play.Do("LeftShift 1");
        Play.Player.Being.TakeHit(null, new HitSource(HitSource.HitSourceType.Projectile), 30, Vector3.up, 20);
        Assert.Equal(100, Play.Player.Being.CurrentHealth);
        Assert.True(Play.Player.R.velocity.y < 1);
    }
}
