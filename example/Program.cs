/*
 * Drives the scene in fixed 0.05-second frames, with the generator seeded with 7 so that a run can
 * be repeated. Each frame it steps the engine and stamps the time. It then compares animal states
 * and attack swings, player health and knockdown, removed pickups, the trap, the sky's time and
 * day or night, and the menu camera against values kept from the previous frame. It prints a line
 * only when one of them changes; a 300-second run is 6000 frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the host's part: builds the game scene, runs the frame loop for the simulated seconds given
/// as the first argument (300 when none), calls OnAttack as the attack animation's event would, and
/// prints one line an event.
/// </summary>
public static class Program
{
    const float Frame = 0.05f;
    static float now;

    public static void Main(string[] args)
    {
        // Parsed with the invariant culture, so "12.5" reads the same on every machine; text that
        // is not a number throws.
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 300f;
        UnityEngine.Random.InitState(7);
        GameScene scene = new GameScene();
        AnimalController[] animals = { scene.wolf, scene.deer, scene.bigfoot };
        // Every state starts as the empty string, so the first frame prints each animal's state.
        Dictionary<AnimalController, string> states = animals.ToDictionary(a => a, a => "");
        Dictionary<AnimalController, float> swings = animals.ToDictionary(a => a, a => 0f);
        PlayerController player = scene.player;
        float health = player.health, cameraX = scene.menuCamera.transform.position.x;
        List<PickupController> pickups = new List<PickupController> { scene.trap, scene.meat };
        bool night = false, knocked = false, sprung = false, sliderMoved = false;
        // -1 matches no tenth of the sky's time, so the first frame prints it.
        int tenth = -1;

        // The 1e-3 margin keeps the last frame when frame * Frame rounds slightly above seconds.
        for (int frame = 1; frame * Frame <= seconds + 1e-3f; frame++)
        {
            Engine.Step(Frame);
            now = frame * Frame;
            if (frame == 1)
            {
                Say("banner " + (scene.banner.gameObject.activeSelf ? "shown" : "hidden") + " (system language " + Application.systemLanguage + ")");
                float[] cull = scene.camera.layerCullDistances;
                Say("cull distances: " + string.Join(", ", cull.Select((d, layer) => (d, layer)).Where(p => p.d > 0).Select(p => "layer " + p.layer + " " + p.d)) + ", other layers 0");
            }
            foreach (AnimalController animal in animals)
            {
                // The checks run in order. A destroyed animal reads "removed", and a live one at 0
                // hp or less is reported dead with its tag and pickup id. Only otherwise is its
                // state shown.
                string state = !animal ? "removed" : animal.currHp <= 0 ? "dead, now a " + animal.tag + " of meat (id " + animal.GetComponent<PickupController>().pickupId + ")" : animal.state.ToString();
                if (state != states[animal])
                {
                    Say(animal.name + ": " + state);
                    states[animal] = state;
                }
                // While the animator's "attack" bool stays true, time adds up, and OnAttack fires
                // once per second held, about every 20 frames. Any frame without it resets the
                // count.
                if (animal && animal.GetComponent<Animator>().GetBool("attack"))
                {
                    swings[animal] += Frame;
                    if (swings[animal] >= 1f)
                    {
                        swings[animal] = 0;
                        animal.OnAttack();
                    }
                }
                else
                {
                    swings[animal] = 0;
                }
            }
            if (player.health != health)
            {
                Say("player hit for " + (health - player.health) + ", health " + player.health);
                health = player.health;
            }
            if (player.knocked != knocked)
            {
                Say("player knocked down");
                knocked = player.knocked;
            }
            // ToList copies the destroyed pickups first, because removing from the list during its
            // own enumeration would throw.
            foreach (PickupController pickup in pickups.Where(p => !p).ToList())
            {
                Say("pickup " + pickup.name + " removed");
                pickups.Remove(pickup);
            }
            if (scene.trap.item.value == 0 && !sprung)
            {
                Say("trap sprung");
                sprung = true;
            }
            // Prints whenever the whole tenths change: times 0.27 and 0.29 both give 2, and 0.30
            // gives 3.
            if ((int)(scene.sky.time * 10) != tenth)
            {
                tenth = (int)(scene.sky.time * 10);
                Say("sky: time " + scene.sky.time.ToString("F2", CultureInfo.InvariantCulture));
            }
            if (scene.sky.night != night)
            {
                night = scene.sky.night;
                Say("sky: " + (night ? "night" : "day") + " at time " + scene.sky.time.ToString("F2", CultureInfo.InvariantCulture));
            }
            float x = scene.menuCamera.transform.position.x;
            // A falling x counts as a wrap. A slider change is reported on the frame after it was
            // made.
            if (x < cameraX || sliderMoved)
            {
                Say("menu camera " + (sliderMoved ? "after the slider change" : "wrapped") + " at " + scene.menuCamera.transform.position);
                sliderMoved = false;
            }
            cameraX = x;
            // 30 seconds in, the menu's speed slider is moved.
            if (frame == 600)
            {
                scene.menuCamera.speedSlider.value = 4;
                sliderMoved = true;
            }
        }
    }

    /// <summary>
    /// The time is padded to seven characters, so frame 600 prints "  30.00s  " before the line.
    /// </summary>
    static void Say(string line) => Console.WriteLine(now.ToString("F2", CultureInfo.InvariantCulture).PadLeft(7) + "s  " + line);
}
