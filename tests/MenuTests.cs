/*
 * Tests the main menu and its connection flow by driving the game through the Game helper. Each
 * test begins with Game.Start, which can take a setup action. Game.Find and Game.Active look up
 * objects in the scene. Game.Run carries out scripted steps such as clicks, waits or "server down"
 * and returns the logged text, which the tests search for callbacks and calls.
 */
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.General;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void PlayFillsTheSavedNameSavesTheCutNameAndConnects()
        {
            // The setup action stores a saved profile under the "PlayerData" key before the menu
            // reads it, so the name field should come up with "Bob".
            Game.Start(() => PlayerPrefs.SetString("PlayerData", JsonConvert.SerializeObject(new PlayerData { Name = "Bob" })));
            Assert.Equal("Bob", Game.Find<InputField>("NameInputField").text);

            // The name typed here has 20 characters. The checks below expect only its first 14,
            // both in the saved profile and as the network player name.
            Game.Find<InputField>("NameInputField").text = "Abcdefghijklmnopqrst";
            Game.Find<Button>("PlayButton").onClick.Invoke();

            Assert.Equal("Abcdefghijklmn", PlayerManager.Instance.GetPlayerDataFromDisk().Name);
            Assert.Equal("Abcdefghijklmn", PhotonNetwork.player.name);
            Assert.Equal("joining... please wait", Game.Find<Text>("StatusText").text);
            // While a connection is in progress, the play button and name field stay hidden and
            // the status text shows the joining message.
            Assert.False(Game.Active("PlayButton"));
            Assert.False(Game.Active("NameInputField"));
            Assert.Equal(ConnectionState.Connecting, PhotonNetwork.connectionState);
        }

        [Fact]
        public void MatchmakingCreatesARoomWhenNoneIsOpenAndLoadsTheGame()
        {
            Game.Start();
            // With no room open, joining a random room fails and is logged, and a room is created
            // instead. That makes this player master client with ID 1, and the Game level is
            // loaded.
            string log = Game.Run("click PlayButton");

            Assert.Contains("Can't join random room!", log);
            Assert.Contains("OnCreatedRoom", log);
            Assert.Equal("Game", Application.loadedLevelName);
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.Equal(1, PhotonNetwork.player.ID);
            Assert.True(PhotonNetwork.isMessageQueueRunning);
        }

        [Theory]
        [InlineData("fail", "failed to connect, please try again later")]
        [InlineData("disconnect", "disconnected, please try again later")]
        public void ConnectionTroubleOnTheMenuShowsAMessageAndTheInputs(string trouble, string message)
        {
            Game.Start();
            // With "fail" the server is down before the click, so the connection attempt itself
            // fails. With "disconnect" the connection starts and is then dropped.
            if (trouble == "fail")
            {
                Game.Run("server down");
            }
            Game.Find<Button>("PlayButton").onClick.Invoke();
            if (trouble == "disconnect")
            {
                PhotonNetwork.Disconnect();
            }
            // The short wait gives the failure or disconnect callback time to run before the
            // checks.
            Game.Run("wait 0.1");

            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal(message, Game.Find<Text>("StatusText").text);
            Assert.True(Game.Active("PlayButton"));
            Assert.True(Game.Active("NameInputField"));
        }

        [Fact]
        public void ALostConnectionInTheGameGoesBackToTheMenu()
        {
            Game.Start();
            Game.Play();
            // The server is taken down after play has begun, so the lost connection must come back
            // to the menu, not the connection attempt.
            Game.Run("server down", "wait 0.1");

            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
        }

        [Fact]
        public void ThePanelShowsOnceClosesAndItsLinksOpenTheStore()
        {
            Game.Start();
            Assert.True(Game.Active("PopcornPanelAd"));
            // Each link button logs an OpenURL call that uses the store scheme shown.
            Assert.Contains("OpenURL market://", Game.Run("click AndroidLinkButton"));
            Assert.Contains("OpenURL market://", Game.Run("click PopcornLinkBtn"));
            Game.Run("click CloseButton");
            Assert.False(Game.Active("PopcornPanelAd"));

            // After reloading the menu, the panel stays hidden, so it shows only once. After half
            // a second, the link button's scale sits between 1.01 and 1.1, which shows it pulsing.
            Application.LoadLevel("MainMenu");
            Game.Run("wait 0.5");
            Assert.False(Game.Active("PopcornPanelAd"));
            float pulse = GameObject.Find("PopcornLinkBtn").transform.localScale.x;
            Assert.InRange(pulse, 1.01f, 1.1f);
        }
    }
}
