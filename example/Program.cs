// The host's part: makes the scene as Unity would and runs frames at 60 a second from a script of
// steps (one a line: wait <s>, down <x> <y>, move <x> <y>, up, back, pause, resume, screen, # ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Play
{
    public static void Main(string[] args)
    {
        CreateScene();
        Run(File.ReadLines(args[0]));
    }

    /// <summary>
    /// The scene's objects: "Social" with NoodleSocial and its identifiers, "Main" with Futile and
    /// the game. Social starts inactive so that its Awake sees the identifiers.
    /// </summary>
    public static void CreateScene()
    {
        Host.SetScreen(640, 960);

        GameObject social = new GameObject("Social");
        social.SetActive(false);
        Noodle.NoodleSocial noodleSocial = social.AddComponent<Noodle.NoodleSocial>();
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        JsonElement json = JsonDocument.Parse(Resources.Load<TextAsset>("NoodleSocialIdentifiers").text).RootElement;
        NoodleSocialIdentifiers identifiers = ScriptableObject.CreateInstance<NoodleSocialIdentifiers>();
        identifiers.leaderboards = json.GetProperty("leaderboards").Deserialize<Noodle.NoodleSocial.NoodleLeaderboard[]>(options);
        identifiers.achievements = json.GetProperty("achievements").Deserialize<Noodle.NoodleSocial.NoodleAchievement[]>(options);
        noodleSocial.socialIdentifiers = identifiers;
        social.SetActive(true);

        GameObject main = new GameObject("Main");
        main.AddComponent<Futile>();
        main.AddComponent<MmmFingersMain>();
    }

    /// <summary>
    /// Runs the steps; stops at their end or when the game asks to quit.
    /// </summary>
    public static void Run(IEnumerable<string> lines)
    {
        float touchX = 0f, touchY = 0f, moveX = 0f, moveY = 0f;
        bool moving = false;
        foreach (string line in lines)
        {
            string[] step = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (step.Length == 0 || step[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (step[0])
            {
                case "wait":
                    int frames = (int)Math.Round(Number(step[1]) * 60f);
                    float fromX = touchX, fromY = touchY;
                    for (int i = 1; i <= frames; i++)
                    {
                        if (moving)
                        {
                            touchX = fromX + (moveX - fromX) * i / frames;
                            touchY = fromY + (moveY - fromY) * i / frames;
                            Host.TouchMove(touchX, touchY);
                        }
                        Host.Frame(1f / 60f);
                        if (Host.quitRequested)
                        {
                            Console.WriteLine("(the game quit)");
                            return;
                        }
                    }
                    moving = false;
                    break;
                case "down":
                    touchX = Number(step[1]);
                    touchY = Number(step[2]);
                    Host.TouchDown(touchX, touchY);
                    break;
                case "move":
                    moveX = Number(step[1]);
                    moveY = Number(step[2]);
                    moving = true;
                    break;
                case "up":
                    Host.TouchUp();
                    break;
                case "back":
                    Host.PressBack();
                    break;
                case "pause":
                    Host.Pause(true);
                    break;
                case "resume":
                    Host.Pause(false);
                    break;
                case "screen":
                    Console.WriteLine(Futile.DescribeStages());
                    break;
                default:
                    Console.WriteLine("Unknown step: " + line);
                    break;
            }
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
