using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Levels: session, spawning, enemies, player, bullets, HUD and effects
public class LevelTests : GameTest
{
    const string Fire = "press <Mouse>/leftButton";

    // A custom mode on level 2, whose lane from the player along +x is clear of cover
    static GameMode Mode(string name, int lives, int enemies, int[,] types, float[,] rules, int bullets = -1)
    {
        // The tests' own comments give the columns. Rule rows hold mode bits (1 after, 2 until, 4
        // probability), probability, interval, then after value and style, then until value and
        // style. Styles are 0 score, 1 deaths and 2 time. In a type row, column 2 is the collision
        // behaviour and column 5 the count or share.
        return new GameMode
        {
            name = name, description = name, specialMode = 2, playerLives = lives, numEnemies = enemies,
            numBullets = bullets, enemyTypes = types, spawnRules = rules, canPlayerShoot = true, enableSlash = true, teleport = 1
        };
    }

    // Saved as a custom mode, chosen under "Custom Modes" and played
    void PlayCustom(GameMode mode)
    {
        Title();
        Find<SaveSystem>().SaveCustomMode(mode);
        Do("click Start", "wait 0.6", "click Custom Modes", "click Play", "wait 0.6");
    }

    static EnemyScript[] Active(string prefab)
    {
        // Instantiate names its copies after the prefab with "(Clone)", so this picks out one
        // enemy kind.
        return Object.FindObjectsOfType<EnemyScript>().Where(e => e.name == prefab + "(Clone)").ToArray();
    }

    // Set-up: an enemy at rest at x on the lane, its agent's destination there
    static T Place<T>(T enemy, float x) where T : EnemyScript
    {
        enemy.transform.position = new Vector3(x, 0, 0);
        enemy.rb.velocity = Vector3.zero;
        // Aiming the agent at its own spot keeps it from walking back to a target set before the
        // move.
        enemy.agent.SetDestination(enemy.transform.position);
        return enemy;
    }

    static BulletScript[] Bullets(string tag)
    {
        return Object.FindObjectsOfType<BulletScript>().Where(b => b.tag == tag).ToArray();
    }

    static int[] Counts()
    {
        // There is one count per type row of the mode, in row order.
        return Find<EnemyPool>().countActive();
    }

    static string Hud(string name)
    {
        return Shown<Text>(name).text;
    }

    [Fact]
    public void CustomModeIsWonWhenItsEnemiesDieAndLostWithTheLastLife()
    {
        // One still enemy that kills the player on contact; one life
        PlayCustom(Mode("Duel", 1, 1, new int[,] { { 0, 2, 2, -1, 0, 1 } }, new float[,] { { 0, 1, 0.5f, 0, 0, 0, 0 } }));
        Assert.Equal("Duel", GameManager.gameMode.name);
        Assert.True(Saw("-- scene 2 (level) --"));

        Place(Active("Chaser").Single(), 3);
        // Screen 1400,540 is x = (1400 - 960) / 50 = 8.8, z = 0, so the shot goes along +x into
        // the enemy at 3.
        Do("mouse 1400 540", Fire, "wait 0.5");
        Assert.True(Saw("[Win opens]"));

        // Retry brings the enemy back; walking into it loses the only life
        Do("wait 2", "click Retry", "wait 1.2");
        Assert.True(Saw("[Win closes]"));
        Place(Active("Chaser").Single(), 1.5f);
        // Held for 0.3 s, d walks the player into the enemy 1.5 away, and its behaviour 2 kills
        // the player.
        Do("hold <Keyboard>/d", "wait 0.3", "release <Keyboard>/d", "wait 0.1");
        Assert.True(Saw("[Game Over opens]"));
        Assert.True(GameManager.gameOver);

        // Retry from the game over: the crosshair back, the clock from zero
        Do("click Retry", "wait 0.9");
        Assert.True(Find<EventManagerScript>().crosshair.gameObject.activeSelf);
        // "00 : 00" shows the clock was reset, not left running from the lost round.
        Assert.Equal("00 : 00", Hud("Time"));
    }

    [Fact]
    public void GroupsSpawnAtSpawnPointsEveryIntervalUpToTheirCount()
    {
        // Two enemies, one every 2 s, each seen where it comes over 5 s
        Title();
        Find<SaveSystem>().SaveCustomMode(Mode("Trickle", 1, 2, new int[,] { { 0, 2, 0, -1, 0, 2 } }, new float[,] { { 0, 1, 2, 0, 0, 0, 0 } }));
        // There is no wait after Play, so the first enemy is recorded from the start of the level.
        Do("click Start", "wait 0.6", "click Custom Modes", "click Play");
        Dictionary<EnemyScript, float> comes = new Dictionary<EnemyScript, float>();
        // 250 steps of 0.02 s cover 5 s, which leaves room for both enemies 2 s apart.
        for (int i = 0; i < 250; i++)
        {
            Do("wait 0.02");
            foreach (EnemyScript e in Active("Chaser").Where(e => !comes.ContainsKey(e)))
            {
                comes[e] = Time.time;
                Assert.Contains(Find<SpawnManager>().enemySpawnPoints, p => Vector3.Distance(p.position, e.transform.position) < 0.1f);
            }
        }
        Assert.Equal(2, comes.Count);
        // Precision 1 rounds to one decimal place, so the gap must lie within about 1.95 to 2.05
        // s.
        Assert.Equal(2, comes.Values.Max() - comes.Values.Min(), 1);
    }

    [Fact]
    public void AfterAndUntilRulesFollowScoreDeathsAndTimeAndRespawnClearsEnemies()
    {
        // Every 0.25 s: chasers after score 2 until 1 death, shooters after 1 s until score 4,
        // mice after 1 death until 2 s (mode 3: both rules; style 0 score, 1 deaths, 2 time)
        int[,] types = { { 0, 2, 0, -1, 0, 30 }, { 1, 2, 0, -1, 0, 30 }, { 3, 2, 0, -1, 0, 30 } };
        float[,] rules = { { 3, 1, 0.25f, 2, 0, 1, 1 }, { 3, 1, 0.25f, 1, 2, 4, 0 }, { 3, 1, 0.25f, 1, 1, 2, 2 } };
        PlayCustom(Mode("Rules", -1, 90, types, rules));   // infinite lives: deaths are counted all the same
        // Nothing has come yet: chasers wait for score 2, shooters for 1 s and mice for a death.
        Assert.Equal(new[] { 0, 0, 0 }, Counts());

        Do("wait 1.5");
        int[] c = Counts();
        // At 1.5 s only the shooters' after rule holds.
        Assert.True(c[0] == 0 && c[1] > 0 && c[2] == 0, string.Join(",", c));

        EventManagerScript.score = 2;
        Do("wait 0.6");
        Assert.True(Counts()[0] > 0);

        // Score 4 stops the shooters
        EventManagerScript.score = 4;
        Do("wait 0.3");
        int shooters = Counts()[1];
        Do("wait 0.6");
        Assert.Equal(shooters, Counts()[1]);

        // A death stops the chasers; the mice wait since time is past 2 s
        EventManagerScript.isPlayerAlive = false;
        Do("wait 0.3");
        int chasers = Counts()[0];
        Do("wait 0.6");
        Assert.Equal(chasers, Counts()[0]);
        Assert.Equal(0, Counts()[2]);

        // Respawn clears the enemies and restarts the time: only mice come, for 2 s
        Do("press <Keyboard>/r", "wait 0.6");
        c = Counts();
        Assert.True(c[0] == 0 && c[1] == 0 && c[2] > 0, string.Join(",", c));
        // After 2.2 s the mice's until rule holds, and a steady count 0.6 s later shows they
        // stopped.
        Do("wait 2.2");
        int mice = Counts()[2];
        Do("wait 0.6");
        Assert.Equal(mice, Counts()[2]);
    }

    [Fact]
    public void ProbabilitySpawnsOnSomeTicksOnlyWhenItsBitIsSet()
    {
        // Both groups have probability 0.5 every 0.1 s; only the chasers' mode has bit 4
        int[,] types = { { 0, 2, 0, -1, 0, 40 }, { 3, 2, 0, -1, 0, 40 } };
        float[,] rules = { { 4, 0.5f, 0.1f, 0, 0, 0, 0 }, { 0, 0.5f, 0.1f, 0, 0, 0, 0 } };
        Title();
        // A fixed seed makes the 0.5 draws repeat, so the ranges hold from run to run.
        Random.InitState(7);
        Find<SaveSystem>().SaveCustomMode(Mode("Chance", 1, 80, types, rules));
        Do("click Start", "wait 0.6", "click Custom Modes", "click Play", "wait 2.6");
        int[] c = Counts();
        // Mice lack bit 4, so their probability is not applied and they spawn on every tick.
        Assert.InRange(c[1], 19, 22);
        // Chasers roll on each tick, so they must number at least 4 and still be at least 4 fewer
        // than the mice.
        Assert.InRange(c[0], 4, c[1] - 4);
    }

    [Fact]
    public void EndlessModeKeepsItsCapWhenAGroupSwitchesOffAndRetryRestoresTheGroups()
    {
        // Density 2 (20 enemies): chasers 40%, mice 60% after score 0 until score 3
        int[,] types = { { 0, 2, 0, -1, 0, 40 }, { 3, 2, 0, -1, 0, 60 } };
        float[,] rules = { { 0, 1, 0.25f, 0, 0, 0, 0 }, { 3, 1, 0.25f, 0, 0, 3, 0 } };
        // A negative count is a density: -2 gives 20 enemies, and 40% and 60% of 20 give 8 and 12.
        PlayCustom(Mode("Waves", 1, -2, types, rules));
        EnemyPool pool = Find<EnemyPool>();
        Assert.Equal(new[] { 8, 12 }, pool.typeMax);

        // Mice off: their share goes to the chasers
        EventManagerScript.score = 3;
        Do("wait 1");
        // This is cloned because typeMax is the live array that Retry resets.
        int[] off = (int[])pool.typeMax.Clone();

        // Game over, then Retry: score 0, the shares back, mice spawn again
        EventManagerScript.isPlayerAlive = false;
        // A death with the only life ends the game, which puts Retry on offer.
        Do("wait 0.1", "click Retry");
        Assert.Equal(new[] { 8, 12 }, pool.typeMax);
        Assert.Equal(new[] { 0, 0 }, Counts());
        Do("wait 0.6");
        Assert.True(Counts()[1] > 0);

        // Each round the mice's after rule (still true) gives them back their share (copy[index] = fullTypeMax[index])
        // and their until rule takes it away again, so the chasers end with all 20
        Assert.Equal(new[] { 20, 0 }, off);
    }

    [Fact]
    public void EnemiesChaseAndWhenKilledScoreAndGiveAmmoThenShootersFire()
    {
        // A chaser, and a shooter (once a second) that comes after score 1; 5 bullets refilled on kills
        int[,] types = { { 0, 0, 0, -1, 3, 1 }, { 1, 2, 0, 0, 0, 1 } };
        float[,] rules = { { 0, 1, 0.5f, 0, 0, 0, 0 }, { 1, 1, 0.5f, 1, 0, 0, 0 } };
        GameMode mode = Mode("Hunt", 3, 2, types, rules, 5);
        // One bullet comes back per kill, so the shot leaves 4 and the kill brings back 5.
        mode.ammoRefill = 1;
        PlayCustom(mode);
        // The chaser, behind a cover cell, goes around it to the player
        EnemyScript chaser = Place(Active("Chaser").Single(), 7);
        GameObject cover = new GameObject("Cover", typeof(BoxCollider));
        cover.transform.position = new Vector3(5, 0, 0);
        // A 1 x 1 x 3 block at x = 5 stands across the lane, between the chaser at 7 and the
        // player at 0.
        cover.transform.localScale = new Vector3(1, 1, 3);
        Do("wait 5");
        Assert.True(chaser.transform.position.magnitude < 1.5f, "reaches the player: " + chaser.transform.position);
        Assert.Empty(Active("Shooter"));

        Vector3 p = chaser.transform.position;
        // A world spot maps to screen as 960 + 50·x and 540 + 50·z; for example, x = 1 gives 1010.
        Do("mouse " + (int)(960 + p.x * 50) + " " + (int)(540 + p.z * 50), Fire, "wait 0.5");
        Assert.False(chaser.gameObject.activeSelf);
        Assert.Equal("1", Hud("Score"));
        // This is logged before the kill's refill, which the HUD then shows.
        Assert.True(Saw("Rounds: Bullets: 4"));
        Assert.Equal("Bullets: 5", Hud("Rounds"));

        bool fired = false;
        // This polls for up to 2 s in 0.02 s steps, and the shooter fires once a second once it
        // comes.
        for (int i = 0; i < 100 && !fired; i++)
        {
            Do("wait 0.02");
            fired = Bullets("EnemyPellet").Length > 0;
        }
        Assert.True(fired);
    }

    [Fact]
    public void CollisionBehavioursDecideWhetherEnemyOrPlayerDies()
    {
        // Behaviour 0 nothing, 1 enemy dies, 2 player dies, 3 both; infinite lives
        string[] names = { "Chaser", "Shooter", "Twisty Shooter", "Mouse" };
        int[,] types = { { 0, 2, 0, -1, 0, 1 }, { 1, 2, 1, -1, 0, 1 }, { 2, 2, 2, -1, 0, 1 }, { 3, 2, 3, -1, 0, 1 } };
        float[,] rules = { { 0, 1, 0.2f, 0, 0, 0, 0 }, { 0, 1, 0.2f, 0, 0, 0, 0 }, { 0, 1, 0.2f, 0, 0, 0, 0 }, { 0, 1, 0.2f, 0, 0, 0, 0 } };
        PlayCustom(Mode("Bumps", -1, 4, types, rules));
        for (int b = 0; b < 4; b++)
        {
            EnemyScript e = Active(names[b]).Single();
            // Walked into from the side away from the last one (left for the second)
            string key = b == 1 ? "a" : "d";
            e.transform.position = Find<PlayerController>().transform.position + new Vector3(b == 1 ? -1.5f : 1.5f, 0, 0);
            e.rb.velocity = Vector3.zero;
            Do("hold <Keyboard>/" + key, "wait 0.3", "release <Keyboard>/" + key, "wait 0.1");
            Assert.Equal(b == 0 || b == 2, e.gameObject.activeSelf);
            Assert.Equal(b < 2, EventManagerScript.isPlayerAlive);
            // Respawn after a player death, so the next enemy is walked into by a living player.
            if (b >= 2)
                Do("press <Keyboard>/r", "wait 0.5");
        }
    }

    [Fact]
    public void PlayerMovesShootsSlashesTeleportsAndRespawns()
    {
        // Two still enemies, 7 bullets, two lives, teleports cost 5 points
        GameMode mode = Mode("Calm", 2, 2, new int[,] { { 0, 2, 0, -1, 0, 2 } }, new float[,] { { 0, 1, 0.2f, 0, 0, 0, 0 } }, 7);
        mode.teleport = 2;
        PlayCustom(mode);
        Transform player = Find<PlayerController>().transform;
        Do("hold <Keyboard>/w", "wait 0.4", "release <Keyboard>/w", "wait 0.1");
        // 0.4 s of w moves the player about 2 along z, and s then brings it back to the lane.
        Assert.InRange(player.position.z, 1.5f, 2.5f);
        Do("hold <Keyboard>/s", "wait 0.4", "release <Keyboard>/s", "wait 0.1");

        Do("mouse 1400 540", Fire, "wait 0.1");
        Assert.True(player.forward.x > 0.99f);
        Assert.Equal("Bullets: 6", Hud("Rounds"));
        Assert.True(Bullets("PlayerPellet").Single().rb.velocity.x > 10);

        // The slash kills the enemy in front, not the one behind
        Do("wait 0.5");
        EnemyScript[] e = Active("Chaser");
        Place(e[0], player.position.x + 1.5f);
        Place(e[1], player.position.x - 1.5f);
        Do("press <Mouse>/rightButton", "wait 0.1");
        Assert.False(e[0].gameObject.activeSelf);
        Assert.True(e[1].gameObject.activeSelf);
        Assert.Equal("1", Hud("Score"));

        // A teleport needs 5 points
        float x = player.position.x;
        Do("press <Keyboard>/space");
        // With 0 points, the space press leaves x unchanged to two decimal places.
        Assert.Equal(x, player.position.x, 2);
        EventManagerScript.score = 5;
        Do("press <Keyboard>/space");
        // The jump is 5 along the facing +x, and it costs all 5 points.
        Assert.Equal(x + 5, player.position.x, 1);
        Assert.Equal(0, EventManagerScript.score);

        // Killed: a life lost, the prompt; R brings the player back with its bullets
        EventManagerScript.isPlayerAlive = false;
        Do("wait 0.1");
        Assert.False(player.gameObject.activeSelf);
        Assert.Equal("Lives: 1", Hud("Lives"));
        Assert.True(Shown<Transform>("Respawn Prompt Box").gameObject.activeSelf);
        Do("press <Keyboard>/r", "wait 0.1");
        Assert.True(player.gameObject.activeSelf);
        // Respawn puts the player at the origin with the full 7 bullets.
        Assert.Equal(Vector3.zero, player.position);
        Assert.Equal("Bullets: 7", Hud("Rounds"));

        // The prompt hides itself as the player plays on
        Do("wait 2");
        Assert.False(Find<EventManagerScript>().respawnPrompt.box.activeSelf);
    }

    [Fact]
    public void CatModeCannotShootAndZombiesFireWhileTheButtonIsHeld()
    {
        Title();
        Play("Cat Mode");
        Do("mouse 1400 540", Fire, "hold <Mouse>/leftButton", "wait 0.3");
        Assert.Empty(Bullets("PlayerPellet"));
        Do("release <Mouse>/leftButton", "press <Keyboard>/escape", "click Main Menu", "wait 1");

        // Hold to fire: a shot every interval while held, each one a bullet less
        Play("Zombies");
        Assert.Equal(Counts().Sum(), EnemyPool.activeCount);   // none left over from Cat Mode
        Do("mouse 1400 540", "hold <Mouse>/leftButton", "wait 0.5", "release <Mouse>/leftButton");
        Assert.NotEmpty(Bullets("PlayerPellet"));
        // Zombies starts with 30 bullets, and holding for 0.5 s must spend 3 to 6 of them, one per
        // interval.
        Assert.InRange(30 - int.Parse(Hud("Rounds").Substring("Bullets: ".Length)), 3, 6);
    }

    [Fact]
    public void ShotsFlyAndVanishAtWalls()
    {
        PlayCustom(Mode("Empty", 1, -1, new int[0, 6], new float[0, 7]));
        Do("mouse 1400 540", Fire);
        BulletScript shot = Bullets("PlayerPellet").Single();
        float x = shot.transform.position.x;
        Do("wait 0.1");
        // Moving 1.2 to 2 units in 0.1 s is a speed of 12 to 20 per second.
        Assert.InRange(shot.transform.position.x - x, 1.2f, 2f);
        // The arena's wall at x = 8, long before the 2 s lifetime
        Do("wait 0.5");
        Assert.False(shot.gameObject.activeSelf);
    }

    [Fact]
    public void BulletsActByTheTagTheyHit()
    {
        // A still chaser and a still boss; infinite lives
        int[,] types = { { 0, 2, 0, -1, 0, 1 }, { 4, 2, 0, -1, 0, 1 } };
        float[,] rules = { { 0, 1, 0.2f, 0, 0, 0, 0 }, { 0, 1, 0.2f, 0, 0, 0, 0 } };
        PlayCustom(Mode("Range", -1, 2, types, rules));
        BulletManager pool = Find<BulletManager>();
        Do("mouse 1400 540");

        // A breakable breaks with the shot
        GameObject crate = new GameObject("Crate", typeof(BoxCollider)) { tag = "Breakable" };
        // The crate at 3 sits on the +x lane the mouse aims along.
        crate.transform.position = new Vector3(3, 0, 0);
        Do(Fire, "wait 0.4");
        Assert.False(crate.activeSelf);
        Assert.Empty(Bullets("PlayerPellet"));

        // Player and enemy pellets cancel each other
        pool.SpawnBulletFromPool(new Vector3(6, 0, 0), Quaternion.LookRotation(Vector3.left), "EnemyPellet");
        Do(Fire, "wait 0.5");
        Assert.Empty(Object.FindObjectsOfType<BulletScript>());
        Assert.True(EventManagerScript.isPlayerAlive);

        // An enemy pellet kills the player
        pool.SpawnBulletFromPool(new Vector3(3, 0, 0), Quaternion.LookRotation(Vector3.left), "EnemyPellet");
        Do("wait 0.3");
        Assert.False(EventManagerScript.isPlayerAlive);
        Assert.Empty(Object.FindObjectsOfType<BulletScript>());
        Do("press <Keyboard>/r", "wait 0.5", "mouse 1400 540");

        // A shot kills an enemy, and takes 4 hit points from the boss
        EnemyScript chaser = Place(Active("Chaser").Single(), 3);
        Do(Fire, "wait 0.4");
        Assert.False(chaser.gameObject.activeSelf);
        EnemyBoss boss = Place((EnemyBoss)Active("Boss").Single(), 3);
        Do(Fire, "wait 0.3");
        // 96 after one 4-point hit means the boss started at 100.
        Assert.Equal(96, boss.hitPoints);
        Assert.True(boss.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<Image>(), i => i.name == "Health Bar(Clone)");

        // A shot that hits nothing is gone after its 2 s lifetime
        pool.SpawnBulletFromPool(new Vector3(0, 5, 0), Quaternion.LookRotation(Vector3.right), "PlayerPellet");
        BulletScript high = Bullets("PlayerPellet").Single();
        Do("wait 1.6");
        Assert.True(high.gameObject.activeSelf);
        Do("wait 0.6");
        Assert.False(high.gameObject.activeSelf);
    }

    [Fact]
    public void HudCountsTimeAndPauseStopsTheGameUntilMainMenu()
    {
        Title();
        Play("Three Lives");
        Assert.Equal("Lives: 3", Hud("Lives"));
        Assert.Equal("Rounds: ∞", Hud("Rounds"));
        EventManagerScript.score = 3;
        Do("wait 1.5");
        Assert.Equal("3", Hud("Score"));
        Assert.Equal("3", Hud("High Score"));
        // After 1.5 s the clock reads "00 : 01", so it shows whole seconds.
        Assert.Equal("00 : 01", Hud("Time"));
        Assert.Equal("00 : 01", Hud("Best Time"));

        // Paused: the time stands still and the player's controls are off
        Transform player = Find<PlayerController>().transform;
        Vector3 at = player.position;
        // Space pressed while paused must leave the player where it was.
        Do("press <Keyboard>/escape", "wait 1.5", "press <Keyboard>/space");
        Assert.True(Saw("[Pause Menu opens]"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("00 : 01", Hud("Time"));
        Assert.Equal(at, player.position);
        Assert.Throws<System.ArgumentException>(() => Do("click Retry"));   // not on the pause menu: Pause resumes
        Do("press <Keyboard>/escape", "wait 0.5");
        Assert.True(Saw("[Pause Menu closes]"));
        Assert.Equal(1, Time.timeScale);

        // Killed: a life less and the prompt names the Respawn bindings
        EventManagerScript.isPlayerAlive = false;
        Do("wait 0.1");
        Assert.Equal("Lives: 2", Hud("Lives"));
        Assert.Equal("Press 'R / Button North' (Gamepad) to Respawn", Hud("Respawn Prompt Text"));
        Do("press <Keyboard>/escape", "wait 0.4", "click Main Menu", "wait 0.7");
        Assert.NotNull(Find<TitleMenuScript>());
    }

    [Fact]
    public void DeathsAndHitsPlayPooledEffectsAndSoundsWhereTheyHappen()
    {
        PlayCustom(Mode("Fx", 1, 1, new int[,] { { 0, 2, 0, -1, 0, 1 } }, new float[,] { { 0, 1, 0.5f, 0, 0, 0, 0 } }));
        ParticleSystem[] fx = Object.FindObjectsOfType<ParticleSystem>();
        // The pool starts with three explosions, found here before anything is played.
        Assert.Equal(3, fx.Count(f => f.name == "Explosion(Clone)"));

        // An enemy's death: an explosion and its sound where it died
        Place(Active("Chaser").Single(), 3);
        Do("mouse 1400 540", Fire, "wait 0.3");
        // fx was gathered before the kill, so a match proves a pooled instance was reused rather
        // than a new one made.
        Assert.Contains(fx, f => f.name == "Explosion(Clone)" && f.isPlaying && Vector3.Distance(f.transform.position, new Vector3(3, 0, 0)) < 0.1f);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name == "Explosion" && s.isPlaying
            && Vector3.Distance(s.transform.position, new Vector3(3, 0, 0)) < 0.1f);

        // A bullet breaking a crate: a bullet explosion and the hit sound there
        GameObject crate = new GameObject("Crate", typeof(BoxCollider)) { tag = "Breakable" };
        crate.transform.position = new Vector3(4, 0, 0);
        Do(Fire, "wait 0.3");
        // The crate's box is 1 wide at x = 4, so its near face is at 3.5, where the bullet stops.
        Assert.Contains(fx, f => f.name == "Bullet Explosion(Clone)" && f.isPlaying && Mathf.Abs(f.transform.position.x - 3.5f) < 0.5f);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name == "Hit" && s.isPlaying
            && Mathf.Abs(s.transform.position.x - 3.5f) < 0.5f);

        // Two of each asked for in one frame: each plays as and where it was asked
        Vector3 a = new Vector3(-2, 0, 2), b = new Vector3(2, 0, -2);
        // By the asserts below, index 0 is the explosion and index 1 the bullet explosion, for
        // both pools.
        Find<ParticleFxPool>().triggerFX(a, 0);
        Find<ParticleFxPool>().triggerFX(b, 1);
        Find<SoundFxPool>().triggerFX(a, 0);
        Find<SoundFxPool>().triggerFX(b, 1);
        Do("wait 0.1");
        Assert.Contains(fx, f => f.name == "Explosion(Clone)" && f.isPlaying && f.transform.position == a);
        Assert.Contains(fx, f => f.name == "Bullet Explosion(Clone)" && f.isPlaying && f.transform.position == b);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name == "Explosion" && s.isPlaying && s.transform.position == a);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name == "Hit" && s.isPlaying && s.transform.position == b);
    }
}
