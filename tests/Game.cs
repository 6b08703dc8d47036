using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.CellComponents;
using Assets.Scripts.General;
using UnityEngine;
using Xunit;

// Engine, Photon and PlayerPrefs state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts each test from a clean engine, server and profile, with the example's scenes and
    /// MainMenu loaded, and drives it with the example's commands.
    /// </summary>
    internal static class Game
    {
        public static void Start(Action beforeLoad = null)
        {
            Engine.Reset();
            typeof(PlayerManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            GameResultDeposit.result = null;
            MultiplayerConnector.QuitOnLogout = false;
            UnityEngine.Random.InitState(1);
            Scenes.Register();
            beforeLoad?.Invoke();
            Application.LoadLevel("MainMenu");
            Engine.Step();
        }

        public static string Run(params string[] commands)
        {
            return Output(() =>
            {
                foreach (var command in commands)
                {
                    Console.Write(Commands.Execute(command));
                }
            });
        }

        // What the action prints.
        public static string Output(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        // From the menu into the Game scene, with the local player spawned.
        public static CellGroup Play(string name = "Ann")
        {
            Run("name " + name, "click PlayButton", "wait 0.1");
            return Local;
        }

        public static CellGroup Local
        {
            get { return UnityEngine.Object.FindObjectsOfType<CellGroup>().FirstOrDefault(g => g.photonView.isMine); }
        }

        public static T Find<T>(string name)
        {
            var gameObject = GameObject.Find(name);
            return gameObject == null ? default(T) : gameObject.GetComponent<T>();
        }

        public static bool Active(string name)
        {
            return GameObject.Find(name) != null;
        }

        // Takes the pellets off the field, so that none changes a cell's area.
        public static void ClearPellets()
        {
            foreach (var pellet in UnityEngine.Object.FindObjectOfType<PelletManager>().Pellets)
            {
                pellet.gameObject.SetActive(false);
            }
        }

        // Finger 0 drags from the screen's middle to the right: the joystick points along +x.
        public static void SteerRight()
        {
            Run("touch 640 360", "touch 740 360");
        }
    }
}
