using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's stand-in is one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start's scene as the player would, through Scene.Do, and gives what was printed.
/// </summary>
static class Player {
    public static string Play(params string[] lines) {
        return Printed(() => {
            foreach (var line in lines) {
                Assert.Null(Scene.Do(line));
            }
        });
    }

    public static string Printed(Action action) {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try {
            action();
        }
        finally {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    // Starts the mode and plays until the countdown's GO has passed.
    public static void StartPlaying(GameType mode) {
        Scene.Start(mode);
        Play("click play", "wait 4.1");
    }

    public static bool Shown(string name) {
        return Scene.Find(name).activeInHierarchy;
    }

    public static string Text(string name) {
        return Scene.Find(name).GetComponent<UILabel>().text;
    }
}
