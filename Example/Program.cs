using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part of the game's start. The boot scene's objects are not joined yet (the [start]
    /// issue fills this in), so it only starts the stand-in engine and steps one frame.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            EngineHost.Step();
            Console.WriteLine("Stand-in engine ran frame " + Time.frameCount + "; the boot scene is not joined yet.");
            return 0;
        }
    }
}
