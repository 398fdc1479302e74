using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The host's part of the game's start: starts the game server stand-in, registers the screens
    /// and the boot scene as the build holds them, loads the boot scene and steps frames until the
    /// Preloader hands over to the next scene, accepting the terms when asked, as a player would.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            using (new GameServer.Server(Resources.Load<TextAsset>("GameServerUrl").text.Trim()))
            {
                Boot.Register();

                SceneManager.LoadScene("Preloader");
                bool popupShown = false;
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (SceneManager.GetActiveScene().name == "Preloader" || SceneManager.GetActiveScene().name == "")
                {
                    if (clock.Elapsed.TotalSeconds > 60)
                    {
                        Console.WriteLine("The boot did not reach the next scene.");
                        return 1;
                    }
                    AgreementPopup popup = UnityEngine.Object.FindObjectOfType<AgreementPopup>();
                    if (popup != null && !popup.Agreed)
                    {
                        popupShown = true;
                        Console.WriteLine("The terms popup is shown; the player accepts.");
                        popup.AcceptClick();
                    }
                    EngineHost.Step();
                    Thread.Sleep(1);
                }

                Console.WriteLine("Terms popup shown: " + (popupShown ? "yes" : "no") + "; agreed_key = " + PlayerPrefsExtended.GetInt("agreed_key"));
                Console.WriteLine("Save version: " + PlayerPrefsExtended.GetInt("SAVE_VERSION"));
                Console.WriteLine("Google Play sign-in disabled after failing: " + PlayerPrefsExtended.GetBool("GooglePlayDisabled"));
                Console.WriteLine("Boot reached the scene '" + SceneManager.GetActiveScene().name + "' after " + Time.time.ToString("0.0") + " s of game time.");
            }
            return 0;
        }
    }
}
