// The start: builds the game's scenes and runs them in real time, 30 frames a second, with the
// console as screen, speaker and keyboard (Escape, Enter, Backspace, letters).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

const float step = 1 / 30f;
var keys = new ConcurrentQueue<string>();
new Thread(() =>
{
    for (string key; (key = ReadKey()) != null;)
        keys.Enqueue(key);
}) { IsBackground = true }.Start();

Scenes.Register();
SceneManager.LoadScene("title");
var clock = Stopwatch.StartNew();
for (long frame = 1; !Engine.QuitRequested; frame++)
{
    // One key a frame, held for that frame
    Engine.Step(step, keys.TryDequeue(out var key) ? new[] { key } : new string[0]);
    var wait = frame * step - clock.Elapsed.TotalSeconds;
    if (wait > 0)
        Thread.Sleep(TimeSpan.FromSeconds(wait));
}

// A key by Unity's name, or null when the input has ended
static string ReadKey()
{
    if (Console.IsInputRedirected)
    {
        int c = Console.Read();
        return c < 0 ? null : c == '\n' || c == '\r' ? "return" : c == 27 ? "escape" : c == 8 || c == 127 ? "backspace" : char.ToLowerInvariant((char)c).ToString();
    }
    var k = Console.ReadKey(true);
    return k.Key == ConsoleKey.Escape ? "escape" : k.Key == ConsoleKey.Enter ? "return" : k.Key == ConsoleKey.Backspace ? "backspace" : char.ToLowerInvariant(k.KeyChar).ToString();
}
