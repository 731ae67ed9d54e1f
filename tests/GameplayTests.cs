/*
 * Gameplay components are driven here the way the engine would drive them. Each test builds its
 * objects with Make, giving a parent transform and component types, and assigns most of their
 * fields. It then steps the engine and sends the messages a collision, trigger or switch would
 * send. Time is advanced with Engine.Run or Engine.Step before the test asserts on the resulting
 * state. Hit stands in for a physics contact by sending OnCollisionEnter2D with a hand-built
 * Collision2D. Tests that listen on EventManager.GlobalEvents remove their handler again once they
 * have counted what they need.
 */
using System.Linq;
using SVGImporter;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Scenes;

public class GameplayTests : EngineTest {
    /// <summary>
    /// Component set shared by every fence built here; each fence also gets a Glow child carrying
    /// its own LineRenderer.
    /// </summary>
    private static readonly System.Type[] FenceParts =
        { typeof(LineRenderer), typeof(EdgeCollider2D), typeof(PhysicsObject), typeof(ElectricFence) };

    /// <summary>
    /// Builds a collision with exactly one contact point; speed becomes the relative velocity and
    /// at the contact point, both zero when omitted, so a default call is a zero-speed hit at the
    /// world origin.
    /// </summary>
    private static void Hit(GameObject target, GameObject other, Vector2 speed = default, Vector2 at = default) {
        target.SendMessage("OnCollisionEnter2D", new Collision2D {
            gameObject = other, relativeVelocity = speed, contacts = new[] { new ContactPoint2D { point = at } } });
    }

    [Fact]
    public void FenceZapsPlayerForThreeSecondsFlickersAndSwitchesOff() {
        var fence = Make("Fence", null, FenceParts);
        Make("Glow", fence.transform, typeof(LineRenderer));
        var hum = Make("Hum", fence.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        var effect = Make("Zap", null, typeof(ParticleSystem));
        Make("Face", effect.transform);
        effect.SetActive(false);
        var f = fence.GetComponent<ElectricFence>();
        // Four points from (0, 0) to (3, 0), so there are two inner points that can move while the
        // two ends stay fixed.
        f.Baseline = new[] { Vector3.zero, Vector3.right, new Vector3(2, 0), new Vector3(3, 0) };
        f.PlayerEffect = effect;
        var ball = Make("Ball", null, typeof(Rigidbody2D));
        ball.tag = "Player";
        // The ball sits at (2, 1) and is turned 90 degrees, so the effect's placement and its Face
        // child's orientation can be told apart from the ball's own rotation.
        ball.transform.position = new Vector3(2, 1);
        ball.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        var skin = Make("Skin", ball.transform);
        var trail = Make("Trail", ball.transform);
        var body = ball.GetComponent<Rigidbody2D>();
        // Nonzero motion and spin, so the zap's reset of both to zero shows in the assertions.
        body.velocity = new Vector2(3, 0);
        body.angularVelocity = 9;
        int undos = 0;
        System.Action onUndo = () => undos++;
        EventManager.GlobalEvents.OnUndoLastMove += onUndo;
        var line = fence.GetComponent<LineRenderer>();
        // Point 1 is sampled after the first step and again 0.1 s later; the inner point must have
        // moved while the ends at (0, 0) and (3, 0) stay put.
        Engine.Step();
        var jitter = line.GetPosition(1);
        Engine.Run(0.1f);
        Assert.NotEqual(jitter, line.GetPosition(1));
        Assert.Equal((Vector3.zero, new Vector3(3, 0)), (line.GetPosition(0), line.GetPosition(3)));

        // The zap moves the disabled effect to the ball at (2, 1) with its Face pointing world up
        // even though the ball is turned. It stops the ball dead, takes it out of simulation and
        // hides its Skin, while the Trail stays active.
        Hit(fence, ball);
        var fx = Object.FindObjectOfType<ParticleSystem>().transform;
        Assert.Equal((new Vector3(2, 1), Vector3.up), (fx.position, fx.Find("Face").up));
        Assert.Equal((Vector2.zero, 0f, false, false, true),
            (body.velocity, body.angularVelocity, body.simulated, skin.activeSelf, trail.activeSelf));
        // The zap lasts three seconds: the ball is still frozen at 2.9 s. By 3.1 s it simulates
        // again, its skin is shown, the effect is hidden, and exactly one undo-last-move event has
        // been raised.
        Engine.Run(2.9f);
        Assert.False(body.simulated);
        Engine.Run(0.2f);
        Assert.Equal((true, true, false, 1), (body.simulated, skin.activeSelf, fx.gameObject.activeSelf, undos));
        EventManager.GlobalEvents.OnUndoLastMove -= onUndo;

        // A gameplay trigger switches the fence off: its line, its collider and the hum on its
        // child are disabled, and a later hit no longer freezes the ball.
        fence.SendMessage("OnGameplayTrigger");
        Assert.Equal((false, false, false), (line.enabled, fence.GetComponent<EdgeCollider2D>().enabled, hum.enabled));
        Hit(fence, ball);
        Assert.True(body.simulated);
    }

    /// <summary>
    /// Only the Player and AI tags get zapped; an untagged ball keeps simulating.
    /// </summary>
    [Theory]
    [InlineData("Player", true)]
    [InlineData("AI", true)]
    [InlineData("Untagged", false)]
    public void FenceZapsOnlyPlayerAndAiOnceAtATimeReusingItsEffect(string tag, bool zaps) {
        var fence = Make("Fence", null, FenceParts);
        Make("Glow", fence.transform, typeof(LineRenderer));
        var effect = Make("Zap", null, typeof(ParticleSystem));
        Make("Face", effect.transform);
        effect.SetActive(false);
        var f = fence.GetComponent<ElectricFence>();
        // Two zero points are enough baseline for a fence whose only job here is to zap.
        f.Baseline = new Vector3[2];
        f.PlayerEffect = effect;
        var ball = Make("Ball", null, typeof(Rigidbody2D), typeof(CircleCollider2D));
        ball.tag = tag;
        var body = ball.GetComponent<Rigidbody2D>();
        int undos = 0;
        System.Action onUndo = () => undos++;
        EventManager.GlobalEvents.OnUndoLastMove += onUndo;
        Engine.Step();
        // Entering the fence's trigger is expected to zap just as a collision does.
        fence.SendMessage("OnTriggerEnter2D", ball.GetComponent<CircleCollider2D>());
        var fx = Object.FindObjectOfType<ParticleSystem>();
        Assert.Equal(zaps, !body.simulated);
        // The hit at 2 s lands mid-zap. A restarted three-second zap would also be over by 5.1 s,
        // so the single undo count, not the simulated flag, is what shows the second hit was
        // ignored.
        Engine.Run(2);
        Hit(fence, ball);
        Engine.Run(3.1f);
        Assert.Equal((true, zaps ? 1 : 0), (body.simulated, undos));
        EventManager.GlobalEvents.OnUndoLastMove -= onUndo;
        // After the zap has ended the fence zaps again, and the scene still holds the same
        // ParticleSystem object as before.
        Hit(fence, ball);
        Assert.Equal(zaps, !body.simulated);
        Assert.Same(fx, Object.FindObjectOfType<ParticleSystem>());
    }

    [Fact]
    public void FenceInEditorBuildsStraightAndPolylineBaselinesFromItsEdge() {
        // With the flags set to editor-but-not-playing, the empty baseline is expected to be
        // rebuilt from the EdgeCollider2D points.
        Application.isEditor = true;
        Application.isPlaying = false;
        var fence = Make("Fence", null, FenceParts);
        var glow = Make("Glow", fence.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
        var f = fence.GetComponent<ElectricFence>();
        f.Baseline = new Vector3[0];
        var edge = fence.GetComponent<EdgeCollider2D>();
        edge.points = new[] { Vector2.zero, new Vector2(6, 0) };
        Engine.Step();
        // A 6-unit straight edge gives eight points: seven spaced 0.75 apart from 0 to 4.5, then
        // the end at 6, which leaves a 1.5 gap before it. The glow's eighth position is that end.
        Assert.Equal(new[] { 0, .75f, 1.5f, 2.25f, 3, 3.75f, 4.5f, 6 }, f.Baseline.Select(p => p.x));
        Assert.Equal(new Vector3(6, 0), glow.GetPosition(7));

        edge.points = new[] { Vector2.zero, new Vector2(3, 0), new Vector2(3, 3) };
        // With Polyline set and OnValidate sent, the bent edge (0,0), (3,0), (3,3) gives nine
        // points. The corner lands at index 4, and the glow's ninth position is the far end.
        f.Polyline = true;
        fence.SendMessage("OnValidate");
        Assert.Equal((9, Vector3.zero, new Vector3(3, 0), new Vector3(3, 3)),
            (f.Baseline.Length, f.Baseline[0], f.Baseline[4], glow.GetPosition(8)));
    }

    [Theory]
    [InlineData(3, "00111")]
    [InlineData(1, "11111")]
    [InlineData(0, "11111")]
    public void FenceGateAndDoorActFromTheRequiredTrigger(int required, string acts) {
        var fence = Make("Fence", null, FenceParts);
        Make("Glow", fence.transform, typeof(LineRenderer));
        var gate = Make("Gate", null, typeof(AudioSource), typeof(Gate));
        var slider = Make("SlidingGate", gate.transform, typeof(Rigidbody2D), typeof(SliderJoint2D)).GetComponent<SliderJoint2D>();
        var door = Make("Door", null, typeof(AudioSource), typeof(PaddleDoor));
        var hinge = Make("Paddle", door.transform, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        var f = fence.GetComponent<ElectricFence>();
        f.Baseline = new Vector3[2];
        // All three share one required count, so they are expected to act in the same rounds.
        f.RequiredTriggers = gate.GetComponent<Gate>().RequiredTriggers = door.GetComponent<PaddleDoor>().RequiredTriggers = required;
        door.GetComponent<PaddleDoor>().CanBeClosed = true;
        // A nonzero motor speed, so each gate reversal shows as a changed value.
        slider.motor = new JointMotor2D { motorSpeed = 1 };
        Engine.Step();
        foreach (var act in acts) {
            var before = (f.IsOn, slider.motor.motorSpeed, hinge.limits.max);
            foreach (var target in new[] { fence, gate, door }) target.SendMessage("OnGameplayTrigger");
            var acted = act == '1';
            Assert.Equal((acted, acted, acted),
                (f.IsOn != before.IsOn, slider.motor.motorSpeed != before.motorSpeed, hinge.limits.max != before.max));
        }
        // Both gate and door report having been triggered after the five rounds, even when three
        // triggers were required.
        Assert.True(gate.GetComponent<Gate>().WasTriggered && door.GetComponent<PaddleDoor>().WasTriggered);
    }

    [Fact]
    public void PushButtonPressedSoundsDarkensAndTriggersItsShownTarget() {
        var button = Make("PushButton", null, typeof(AudioSource), typeof(PushButton));
        var cap = Make("Button", button.transform, typeof(SVGRenderer), typeof(Rigidbody2D));
        var gate = Make("Gate", null, typeof(AudioSource), typeof(Gate));
        var slider = Make("SlidingGate", gate.transform, typeof(Rigidbody2D), typeof(SliderJoint2D)).GetComponent<SliderJoint2D>();
        var camera = Make("Camera", null, typeof(GameplayCameraController)).GetComponent<GameplayCameraController>();
        var ball = Make("Ball");
        ball.tag = "Player";
        slider.motor = new JointMotor2D { motorSpeed = 2 };
        var sfx = button.GetComponent<AudioSource>();
        sfx.clip = new AudioClip();
        // Cap colour chosen so the darkening can be checked channel by channel.
        cap.GetComponent<SVGRenderer>().color = new Color(1, 0.5f, 0.25f);
        button.GetComponent<PushButton>().Targets = new[] { gate };
        // Turned 90 degrees, the button's up vector is (-1, 0).
        button.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        Engine.Step();
        Hit(button, ball);
        // (10, 0) is minus ten times the rotated up vector (-1, 0).
        Assert.Equal(new Vector2(10, 0), cap.GetComponent<Rigidbody2D>().velocity);
        // One press plays the clip once and scales every colour channel by 0.4, so 1, 0.5, 0.25
        // becomes 0.4, 0.2, 0.1 with alpha 1. It also triggers the gate, whose motor speed of 2
        // flips to -2.
        Assert.Equal(new[] { sfx.clip }, sfx.PlayedOneShots);
        Assert.Equal(new Color(0.4f, 0.2f, 0.1f, 1), cap.GetComponent<SVGRenderer>().color);
        Assert.Equal(-2, slider.motor.motorSpeed);
        // The camera turns to the triggered gate and lets go of it within 2.1 s.
        Assert.Same(gate.transform, camera.ObjectOfInterest);
        Engine.Run(2.1f);
        Assert.Null(camera.ObjectOfInterest);
    }

    [Fact]
    public void SoccerBallKickedByPlayerRollsIsShownUntilRestAndScores() {
        var field = Make("Field", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AffectedByGravity), typeof(Soccer));
        var ball = Make("Ball", field.transform).transform;
        var goal = Make("Goal", null, typeof(SoccerGoal));
        var door = Make("Door", null, typeof(AudioSource), typeof(PaddleDoor));
        var hinge = Make("Paddle", door.transform, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        var camera = Make("Camera", null, typeof(GameplayCameraController)).GetComponent<GameplayCameraController>();
        var player = Make("Player", null, typeof(CircleCollider2D));
        player.tag = "Player";
        goal.GetComponent<SoccerGoal>().Targets = new[] { door };
        var body = field.GetComponent<Rigidbody2D>();
        body.mass = 2;
        Engine.Step();
        Hit(field, player, new Vector2(3, 4));
        // The kick with relative velocity (3, 4) leaves the mass-2 field moving at (1.8, 2.4),
        // which is 0.6 times that velocity.
        Assert.Equal(new Vector2(1.8f, 2.4f), body.velocity);
        Assert.Same(field.transform, camera.ObjectOfInterest);
        // Moving the field and stepping must turn its inner Ball child away from upright.
        field.transform.position = new Vector3(0, 1);
        Engine.Step();
        Assert.NotEqual(Vector3.up, ball.up);
        // Once the field is at rest it stays the camera's object of interest at 1.5 s and is
        // dropped by 2.1 s.
        body.velocity = Vector2.zero;
        Engine.Run(1.5f);
        Assert.Same(field.transform, camera.ObjectOfInterest);
        Engine.Run(0.6f);
        Assert.Null(camera.ObjectOfInterest);

        // Only the field's own collider scores. The player entering the goal leaves the hinge
        // limit at 0, while the field opens the door to 90.
        goal.SendMessage("OnTriggerEnter2D", player.GetComponent<CircleCollider2D>());
        Assert.Equal(0, hinge.limits.max);
        goal.SendMessage("OnTriggerEnter2D", field.GetComponent<CircleCollider2D>());
        Assert.Equal(90, hinge.limits.max);
    }

    [Fact]
    public void GateReversesItsSlidingMotorOnEachTrigger() {
        var gate = Make("Gate", null, typeof(Gate));
        var sound = Make("Sound", gate.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        var slider = Make("SlidingGate", gate.transform, typeof(Rigidbody2D), typeof(SliderJoint2D)).GetComponent<SliderJoint2D>();
        slider.motor = new JointMotor2D { motorSpeed = 2, maxMotorTorque = 50 };
        Engine.Step();
        gate.SendMessage("OnGameplayTrigger");
        // A trigger negates the motor speed, keeps maxMotorTorque, and plays the AudioSource on a
        // child of the gate.
        Assert.Equal((-2f, 50f, true), (slider.motor.motorSpeed, slider.motor.maxMotorTorque, sound.isPlaying));
        gate.SendMessage("OnGameplayTrigger");
        // A second trigger flips the speed back to 2.
        Assert.Equal(2, slider.motor.motorSpeed);
    }

    [Theory]
    [InlineData(false, 90)]
    [InlineData(true, 0)]
    public void PaddleDoorOpensBothWaysAndClosesOnlyIfAllowed(bool canBeClosed, float closed) {
        var door = Make("Door", null, typeof(AudioSource), typeof(PaddleDoor));
        door.GetComponent<PaddleDoor>().CanBeClosed = canBeClosed;
        var left = Make("Left", door.transform, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        var right = Make("Right", door.transform, typeof(HingeJoint2D)).GetComponent<HingeJoint2D>();
        Engine.Step();
        door.SendMessage("OnGameplayTrigger");
        // The first trigger opens the two hinges in opposite directions, with limits of 90 and -90
        // and motor speeds of 400 and -400.
        Assert.Equal((90f, 90f, -90f, -90f, 400f, -400f),
            (left.limits.min, left.limits.max, right.limits.min, right.limits.max, left.motor.motorSpeed, right.motor.motorSpeed));
        door.SendMessage("OnGameplayTrigger");
        Assert.Equal((closed, closed, -closed, -closed), (left.limits.min, left.limits.max, right.limits.min, right.limits.max));
    }

    [Fact]
    public void RoutePlanetTravelsWhenTriggeredPushesAndStopsWhenBroken() {
        var planet = Make("Planet", null, typeof(Rigidbody2D), typeof(Fragile), typeof(FollowRoute));
        var rock = Make("Rock", null, typeof(Rigidbody2D));
        var route = planet.GetComponent<FollowRoute>();
        // The expected positions run from (5, 0), through (7.5, 5) at half the one-second travel
        // time, to (10, 10) at the end. That is halfway along, then all the way along, a
        // displacement of (5, 10).
        route.Route = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.5f));
        route.Distance = 10;
        route.TravelTime = 1;
        route.Mass = 2;
        planet.transform.position = new Vector3(5, 0);
        Engine.Step();
        // Nothing moves before the first trigger.
        Assert.Equal(new Vector3(5, 0), planet.transform.position);
        planet.SendMessage("OnGameplayTrigger");
        Engine.Step(0.5f);
        Assert.Equal(new Vector3(7.5f, 5), planet.transform.position);
        // A hit while moving gives the rock a velocity of (5, 10), the trip's displacement over
        // its one second.
        Hit(planet, rock);
        Assert.Equal(new Vector2(5, 10), rock.GetComponent<Rigidbody2D>().velocity);
        // The extra step past the end leaves the planet at (10, 10), and after a hit there the
        // rock's velocity is still (5, 10).
        Engine.Step(0.5f);
        Engine.Step();
        Assert.Equal(new Vector3(10, 10), planet.transform.position);
        Hit(planet, rock);
        Assert.Equal(new Vector2(5, 10), rock.GetComponent<Rigidbody2D>().velocity);

        // A second trigger sends the planet back. A quarter of the way through the time it is at
        // (8.75, 7.5), a quarter of the way from (10, 10) toward (5, 0).
        planet.SendMessage("OnGameplayTrigger");
        Engine.Step(0.25f);
        Assert.Equal(new Vector3(8.75f, 7.5f), planet.transform.position);
        // A hit at relative speed 10 breaks the Fragile planet, and it stays where it was for the
        // next half second.
        Hit(planet, rock, new Vector2(0, 10));
        Engine.Step(0.5f);
        Assert.Equal(new Vector3(8.75f, 7.5f), planet.transform.position);
    }

    [Fact]
    public void GasPlanetHumsWhilePlayerIsInsideAndSplashesAtMostTwiceASecond() {
        var gas = Make("Gas", null, typeof(AudioSource), typeof(GasPlanet));
        var clip = new AudioClip();
        gas.GetComponent<GasPlanet>().SplashEffect = Make("Splash");
        gas.GetComponent<GasPlanet>().SplashSounds = new[] { clip };
        var ball = Make("Ball", null, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        ball.gameObject.tag = "Player";
        // The ball is at (3, 4) from a gas planet at the origin, so the splash's up is expected to
        // be the unit vector (0.6, 0.8) pointing out from the centre.
        ball.transform.position = new Vector3(3, 4);
        var sfx = gas.GetComponent<AudioSource>();
        Engine.Run(1);
        gas.SendMessage("OnTriggerEnter2D", ball);
        var splash = gas.transform.Find("Splash(Clone)");
        Assert.Equal((true, new Vector3(3, 4), new Vector3(0.6f, 0.8f)), (sfx.isPlaying, splash.position, splash.up));
        // The exit at 0.4 s stops the hum after one splash sound. The re-entry comes 0.6 s after
        // the first splash, which is past the half-second spacing, so it plays a second splash.
        Engine.Run(0.4f);
        gas.SendMessage("OnTriggerExit2D", ball);
        Assert.False(sfx.isPlaying);
        Assert.Single(sfx.PlayedOneShots);
        Engine.Run(0.2f);
        gas.SendMessage("OnTriggerEnter2D", ball);
        Assert.Equal(new[] { clip, clip }, sfx.PlayedOneShots);
    }

    [Fact]
    public void HotPlanetDeflectsShakesBurnsBlackensAndHurts() {
        var hot = Make("Hot", null, typeof(AudioSource), typeof(HotPlanet));
        var planet = hot.GetComponent<HotPlanet>();
        planet.Smoke = Make("Smoke");
        planet.Flame = Make("Flame");
        planet.BurnSound = new AudioClip();
        // Mass 2 at (0, 5), above the planet at the origin; the hit below puts the contact point
        // at (0, 4.5).
        var ball = Make("Ball", null, typeof(Rigidbody2D), typeof(SVGRenderer), typeof(Colorize));
        ball.GetComponent<Rigidbody2D>().mass = 2;
        ball.transform.position = new Vector3(0, 5);
        var face = Make("Face", ball.transform, typeof(FacialExpressions));
        var ouch = Make("Ouch", face.transform);
        var calm = Make("Default", face.transform);
        ouch.SetActive(false);
        float shake = 0;
        System.Action<float, float> onShake = (strength, duration) => shake = strength;
        EventManager.GlobalEvents.OnScreenShake += onShake;
        Engine.Step();
        Hit(hot, ball, at: new Vector2(0, 4.5f));
        EventManager.GlobalEvents.OnScreenShake -= onShake;
        // The hit sends the ball straight up at 18 and shakes the screen. It plays the burn sound
        // once, spawns Smoke and Flame under the ball at the contact point, and sets Colorize to
        // 1.
        Assert.Equal(new Vector2(0, 18), ball.GetComponent<Rigidbody2D>().velocity);
        Assert.True(shake > 0);
        Assert.Equal(new[] { planet.BurnSound }, hot.GetComponent<AudioSource>().PlayedOneShots);
        Assert.Equal((new Vector3(0, 4.5f), new Vector3(0, 4.5f), 1f),
            (ball.transform.Find("Smoke(Clone)").position, ball.transform.Find("Flame(Clone)").position, ball.GetComponent<Colorize>().Value));
        // One step later Colorize has begun to fall, to between 0.9 and 0.999, the renderer's red
        // is almost gone, and the Ouch face replaces Default. By 2.1 s later the two faces have
        // swapped back.
        Engine.Step();
        Assert.InRange(ball.GetComponent<Colorize>().Value, 0.9f, 0.999f);
        Assert.True(ball.GetComponent<SVGRenderer>().color.r < 0.1f);
        Assert.Equal((true, false), (ouch.activeSelf, calm.activeSelf));
        Engine.Run(2.1f);
        Assert.Equal((false, true), (ouch.activeSelf, calm.activeSelf));
    }

    [Fact]
    public void RotatingPlanetKeepsItsSpin() {
        var body = Make("Planet", null, typeof(Rigidbody2D), typeof(Rotating)).GetComponent<Rigidbody2D>();
        body.GetComponent<Rotating>().AngularVelocity = 30;
        Engine.Step();
        // A spin changed from outside is expected to be back at the set 30 on the next step.
        body.angularVelocity = -5;
        Engine.Step();
        Assert.Equal(30, body.angularVelocity);
    }

    [Fact]
    public void SatelliteBeepsIsShownWhenHitAndReportsItsBrokenRadio() {
        var satellite = Make("Satellite", null, typeof(Rigidbody2D), typeof(AffectedByGravity), typeof(Satellite));
        var radio = Make("Radio", satellite.transform, typeof(AudioSource), typeof(Fragile), typeof(MorseCodeTransmitter));
        var camera = Make("Camera", null, typeof(GameplayCameraController)).GetComponent<GameplayCameraController>();
        var state = Make("State", null, typeof(InGameStateManager)).GetComponent<InGameStateManager>();
        var player = Make("Ball");
        player.tag = "Player";
        var beep = radio.GetComponent<AudioSource>();
        var body = satellite.GetComponent<Rigidbody2D>();
        Engine.Step();
        // The radio beeps from the first step and is silent again by 0.3 s.
        Assert.True(beep.isPlaying);
        Engine.Run(0.3f);
        Assert.False(beep.isPlaying);

        // After a player hit, the still-moving satellite remains the camera's object of interest
        // 2.5 s later. One step after it stops, the camera lets go.
        Hit(satellite, player);
        body.velocity = new Vector2(1, 0);
        Engine.Run(2.5f);
        Assert.Same(satellite.transform, camera.ObjectOfInterest);
        body.velocity = Vector2.zero;
        Engine.Step();
        Assert.Null(camera.ObjectOfInterest);

        // A hit at relative speed 12 on the Fragile radio marks the satellite destroyed within 0.5
        // s. The radio then stays silent for each of the next fifty steps.
        Hit(radio, player, new Vector2(0, 12));
        Engine.Run(0.5f);
        Assert.True(state.SatelliteDestroyed);
        for (int i = 0; i < 50; i++) {
            Engine.Step();
            Assert.False(beep.isPlaying);
        }
    }

    [Fact]
    public void MorseBeaconKeysDotsDashesAndGaps() {
        var satellite = Make("Satellite", null, typeof(Rigidbody2D), typeof(AffectedByGravity), typeof(Fragile), typeof(Satellite));
        var radio = Make("Radio", satellite.transform, typeof(AudioSource), typeof(MorseCodeTransmitter));
        // An eighth of a second per unit with steps of 1/32 s gives four steps per unit.
        radio.GetComponent<MorseCodeTransmitter>().UnitLength = 1 / 8f;
        var keyed = "";
        // With this step before the loop, the samples taken at i % 4 == 2 land three steps into
        // each four-step unit, away from its edges. The 37 units cover the expected pattern.
        Engine.Step(1 / 32f);
        for (int i = 1; i <= 37 * 4; i++) {
            Engine.Step(1 / 32f);
            if (i % 4 == 2) keyed += radio.GetComponent<AudioSource>().isPlaying ? "1" : "0";
        }
        // One sample per unit of "CQ CQ": dash 3 on, dot 1, then off 1 between symbols, 3 between letters, 7 between words.
        Assert.Equal("11101011101000" + "1110111010111000" + "0000" + "111", keyed);
    }

    [Fact]
    public void SpacecraftPicksUpAstronautAndCountsIt() {
        var craft = Make("Craft", null, typeof(Animator), typeof(Spacecraft));
        var hand = Make("EnteringAstronaut", Make("Arm", craft.transform).transform).transform;
        // The EnteringAstronaut hand sits one unit to the side inside the Arm, so moving it to the
        // astronaut shows as a change in its world position.
        hand.localPosition = new Vector3(1, 0);
        var radio = Make("Radio", craft.transform, typeof(AudioSource), typeof(MorseCodeTransmitter));
        var state = Make("State", null, typeof(InGameStateManager)).GetComponent<InGameStateManager>();
        var astronaut = Make("Astronaut");
        astronaut.transform.position = new Vector3(0, 3);
        var spacecraft = craft.GetComponent<Spacecraft>();
        int photons = 0;
        System.Action<int> onPhoton = count => photons = count;
        EventManager.GlobalEvents.OnPhotonCollected += onPhoton;
        Engine.Step();
        Assert.True(radio.GetComponent<AudioSource>().isPlaying);
        // A pickup hides the astronaut, sets the PickUp animator flag, marks the craft busy and
        // moves the hand to the astronaut's position at (0, 3).
        spacecraft.PickUpAstronaut(astronaut.transform);
        Assert.Equal((false, true, true, new Vector3(0, 3)),
            (astronaut.activeSelf, craft.GetComponent<Animator>().GetBool("PickUp"), spacecraft.IsBusy, hand.position));
        // The astronaut is counted between 1.4 s and 1.6 s, and the photon event carries the new
        // count of 1. The craft stays busy until some point between 1.6 s and 2.1 s.
        Engine.Run(1.4f);
        Assert.Equal(0, state.Collectibles);
        Engine.Run(0.2f);
        Assert.Equal((1, 1, true), (state.Collectibles, photons, spacecraft.IsBusy));
        Engine.Run(0.5f);
        Assert.False(spacecraft.IsBusy);
        // A later pickup from (4, 0) moves the hand there as well.
        astronaut.transform.position = new Vector3(4, 0);
        spacecraft.PickUpAstronaut(astronaut.transform);
        Assert.Equal(new Vector3(4, 0), hand.position);
        EventManager.GlobalEvents.OnPhotonCollected -= onPhoton;
    }
}
