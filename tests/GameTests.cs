/*
 * Plays the game end to end: each test starts from a clean engine at MainMenu through Game.Start,
 * enters play with Game.Play, then drives touches, buttons, elapsed time and rival players with
 * text commands through Game.Run, and checks cells, UI, scenes and saved data. Areas are set
 * directly with SetArea and rivals are added with the player command, so most tests sit just
 * either side of a rule's threshold.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.CellComponents;
using Assets.Scripts.Components;
using Assets.Scripts.General;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        [Fact]
        public void TheLocalPlayerSpawnsWithOneCellAndTheGameplayScreen()
        {
            Game.Start();
            var player = Game.Play();

            var cell = Assert.Single(player.Cells);
            // Area 10 at spawn is also the floor that SetArea clamps to, as the leak test below
            // checks with SetArea(5).
            Assert.Equal(10, cell.Area);
            Assert.Contains(cell.Body.color, GlobalConstants.CellColors);
            Assert.True(Game.Active("GameplayCanvas"));
            Assert.True(Game.Active("JoystickCanvas"));
            Assert.False(Game.Active("RespawnCanvas"));
            // A gridSizeX of 100 and a startY of -50 match the border corners at ±50 checked in
            // the grid test.
            var grid = Object.FindObjectOfType<GridOverlay>();
            Assert.Equal(100, grid.gridSizeX);
            Assert.Equal(-50, grid.startY);
        }

        [Fact]
        public void TheGameSceneWithoutAConnectionGoesBackToTheMenu()
        {
            Game.Start();
            // Loading Game directly skips the PlayButton route, and 0.1 s later the scene has
            // already fallen back to MainMenu.
            Application.LoadLevel("Game");
            Game.Run("wait 0.1");

            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void TheJoystickMovesAndTurnsTheCellsUntilItsFingerLifts()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            float x = cell.transform.position.x;
            // Finger 0 holds the stick along +x for 0.5 s, so covering more than 2 units means a
            // speed above 4 units a second.
            Game.SteerRight();
            Game.Run("wait 0.5");

            Assert.True(cell.transform.position.x > x + 2);
            Assert.Equal(new Vector2(1, 0), cell.FaceDirection);
            // Precision 1 compares at one decimal place; facing +x reads as 270° about z, that is
            // -90°, the turn that maps +y onto +x.
            Assert.Equal(270, cell.Visuals.rotation.eulerAngles.z, 1);

            // Finger 1 touches and lifts while finger 0 still holds the stick, and the stick stays
            // visible: another finger's lift does not end it.
            Input.SetTouch(1, new Vector2(100, 100));
            Game.Run("wait 0.1");
            Input.EndTouch(1);
            Game.Run("wait 0.1");
            Assert.True(Object.FindObjectOfType<UltimateJoystick>().IsVisible);

            Game.Run("release");
            Assert.False(Object.FindObjectOfType<UltimateJoystick>().IsVisible);
            // Unlike SteerRight's touch at the screen's middle, a touch at 1180, 220 is expected
            // to leave the stick hidden.
            Game.Run("touch 1180 220");
            Assert.False(Object.FindObjectOfType<UltimateJoystick>().IsVisible);
        }

        [Fact]
        public void SplitHalvesEveryBigCellAndThrowsTheNewHalfAhead()
        {
            Game.Start();
            var player = Game.Play();
            player.Cells[0].SetArea(80);
            Game.SteerRight();
            Game.Run("click SplitButton", "wait 0.2");

            // Area 80 halves to 40 and 40; Cells[1] is the new half, which after 0.2 s lies more
            // than 5 units further along +x, the steering direction.
            Assert.Equal(new[] { 40f, 40f }, player.Cells.Select(c => c.Area));
            Assert.True(player.Cells[1].transform.position.x > player.Cells[0].transform.position.x + 5);
        }

        [Fact]
        public void SplitIsRefusedBeforeADirectionUnderArea32AndPast15Cells()
        {
            Game.Start();
            var player = Game.Play();
            // Area 1000 is refused while no direction is set. After steering, four clicks take the
            // count through 2, 4, 8 and 16 as areas halve to 500, 250, 125 and 62.5, each still at
            // least 32. The fifth click adds none at 16 cells.
            player.Cells[0].SetArea(1000);
            Game.Run("click SplitButton");
            Assert.Single(player.Cells);

            Game.SteerRight();
            Game.Run("click SplitButton", "click SplitButton", "click SplitButton", "click SplitButton");
            Assert.Equal(16, player.Cells.Count);
            Game.Run("click SplitButton");
            Assert.Equal(16, player.Cells.Count);

            // A second Game.Start resets everything for the area check: 31, one under 32, is
            // refused even with a direction set.
            Game.Start();
            player = Game.Play();
            player.Cells[0].SetArea(31);
            Game.SteerRight();
            Game.Run("click SplitButton");
            Assert.Single(player.Cells);
        }

        [Fact]
        public void EjectGivesSixteenAreaToACellPelletThrownAhead()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            cell.SetArea(50);
            Game.SteerRight();
            Game.Run("click EjectButton", "wait 0.2");

            // 50 - 16 = 34, so the ejected pellet carries 16 area; after 0.2 s it is more than a
            // unit ahead on +x and still moving faster than 5 units a second.
            Assert.Equal(34, cell.Area);
            var pellet = Object.FindObjectOfType<CellPellet>();
            Assert.True(pellet.transform.position.x > cell.transform.position.x + 1);
            Assert.True(pellet.Rigidbody2D.velocity.x > 5);
        }

        [Fact]
        public void EjectStopsBelowArea26()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            cell.SetArea(25);
            Game.SteerRight();
            Game.Run("click EjectButton");

            // Area 25 neither shrinks nor spawns a pellet; 26, the least area that ejects, is 16
            // above the floor of 10.
            Assert.Equal(25, cell.Area);
            Assert.Null(Object.FindObjectOfType<CellPellet>());
        }

        [Fact]
        public void APelletTouchedAddsOneAreaAndMovesElsewhere()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            var pellets = Object.FindObjectOfType<PelletManager>().Pellets;
            Assert.Equal(100, pellets.Count);
            float area = cell.Area;
            // A pellet more than 10 units away is not already touching the cell, so the gain of
            // exactly one comes from moving this pellet onto it.
            var pellet = pellets.First(p => Vector3.Distance(p.transform.position, cell.transform.position) > 10);
            pellet.transform.position = cell.transform.position;
            Game.Run("wait 0.02");

            Assert.Equal(area + 1, cell.Area);
            // The eaten pellet is not left on the cell but placed more than 2 units away.
            Assert.True(Vector3.Distance(pellet.transform.position, cell.transform.position) > 2);
        }

        [Fact]
        public void AVirusBurstsACellIntoUpTo25()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            var viruses = Object.FindObjectOfType<VirusManager>().Viruses;
            Assert.Equal(5, viruses.Count);
            // The five viruses lie pairwise more than 20 units apart, with the random seed fixed
            // by Game.Start.
            Assert.All(viruses, a => Assert.All(viruses.Where(b => b != a), b => Assert.True(Vector3.Distance(a.transform.position, b.transform.position) > 20)));

            cell.SetArea(1000);
            // A 1000-area cell on a virus bursts into 25 cells; the count is read again through
            // Game.Local after 0.1 s.
            viruses[0].transform.position = cell.transform.position;
            Game.Run("wait 0.1");
            Assert.Equal(25, Game.Local.Cells.Count);
        }

        [Fact]
        public void FiveCellPelletsShootAVirusOff()
        {
            Game.Start();
            Game.Play();
            var virus = Object.FindObjectOfType<VirusManager>().Viruses[0];
            for (int i = 0; i < 5; i++)
            {
                // Five cell pellets appear on the virus at once, each given the Vector2 (0, 1);
                // within 0.04 s the virus is pushed along +y at more than 20 units a second.
                PhotonNetwork.InstantiateSceneObject("CellPellet", virus.transform.position, Quaternion.identity, 0, new object[] { "1 0 0", new Vector2(0, 1) });
            }
            Game.Run("wait 0.04");

            Assert.True(virus.Rigidbody2D.velocity.y > 20);
        }

        [Fact]
        public void OwnCellsMergeOnlyAfterTheirEmbargo()
        {
            Game.Start();
            var player = Game.Play();
            player.Cells[0].SetArea(64);
            Game.SteerRight();
            // 64 splits into two 32s and the stick is released; after 10 s the halves are still
            // two.
            Game.Run("click SplitButton", "release", "wait 10");
            Assert.Equal(2, player.Cells.Count);
            float distance = Vector3.Distance(player.Cells[0].transform.position, player.Cells[1].transform.position);
            Assert.True(distance < 1, "gravity pulls the group to its centre of mass");

            // The merge comes between 10 and 22 s after the split. If the leak rule tested below
            // holds for each cell, a 32-area half loses one area only every 1000 / 32 = 31.25 s,
            // so the merged cell still has all 64.
            Game.Run("wait 12");
            Assert.Equal(64, Assert.Single(player.Cells).Area);
        }

        [Fact]
        public void ACellEatsAnotherPlayersCellOnlyWhen12TimesBigger()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            cell.SetArea(40);
            var p = cell.transform.position;
            // The 34-area player placed on the cell is not eaten, since 40 / 34 ≈ 1.18 is not
            // enough; its survival is checked again after the later wait, through the count of its
            // cells.
            Game.Run($"player Bob 34 {p.x} {p.y}");
            Assert.Equal(40, cell.Area);

            // The 30-area player is eaten, since 40 / 30 ≈ 1.33 suffices, and the cell gains the
            // full 30: 40 + 30 = 70.
            Game.Run($"player Cid 30 {p.x} {p.y}", "wait 0.04");
            Assert.Equal(70, cell.Area);
            Assert.Equal(1, UnityEngine.Object.FindObjectsOfType<Cell>().Count(c => c.photonView.owner.name == "Bob"));
            Assert.Equal(0, UnityEngine.Object.FindObjectsOfType<Cell>().Count(c => c.photonView.owner.name == "Cid"));
        }

        [Fact]
        public void ACellLeaksOneAreaEvery1000OverAreaSecondsNeverBelow10()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            // With pellets cleared, only the leak changes the area. At 100 it loses one area per
            // 1000 / 100 = 10 s, so 9.7 s loses nothing and 10.1 s loses one.
            Game.ClearPellets();
            cell.SetArea(100);
            Game.Run("wait 9.7");
            Assert.Equal(100, cell.Area);
            Game.Run("wait 0.4");
            Assert.Equal(99, cell.Area);

            // SetArea raises 5 to the floor of 10 at once, with no wait.
            cell.SetArea(5);
            Assert.Equal(10, cell.Area);
        }

        [Fact]
        public void TheCameraFollowsTheGroupAndZoomsWithIt()
        {
            Game.Start();
            var cell = Game.Play().Cells[0];
            Game.ClearPellets();
            cell.SetArea(100);
            Game.Run("wait 0.3");

            var camera = Camera.main;
            Assert.Equal(cell.transform.position.x, camera.transform.position.x, 3);
            Assert.Equal(cell.transform.position.y, camera.transform.position.y, 3);
            // The camera sits on the cell within 3 decimals. Its size is the radius of a circle of
            // area 100, √(100/π) ≈ 5.642, plus 10, about 15.642.
            Assert.Equal(Mathf.Sqrt(100 / Mathf.PI) + 10, camera.orthographicSize, 2);
        }

        [Fact]
        public void TheLeaderboardShowsTheTopThreeAndTheLocalPlayerInDarkRed()
        {
            Game.Start();
            Game.Play();
            // Areas 50, 40 and 30 outrank the local player's 10. Ranks are numbered from 1, and
            // each name is a Text child of Names.
            Game.Run("player Bob 50 40 40", "player Cid 40 40 -40", "player Dan 30 -40 40", "wait 0.6");

            var names = Game.Find<RectTransform>("Names");
            var texts = Enumerable.Range(0, names.childCount).Select(i => names.GetChild(i).GetComponent<Text>()).ToList();
            Assert.Equal(new[] { "1.Bob", "2.Cid", "3.Dan", "4.Ann" }, texts.Select(t => t.text));
            // 0.5019608 is 128/255, the red of the local player's row; the leader's row has no
            // red.
            Assert.Equal(0.5019608f, texts[3].color.r, 4);
            Assert.Equal(0f, texts[0].color.r);
            // Scores holds the areas as texts in the same order, so its first child shows 50.
            Assert.Equal("50", Game.Find<RectTransform>("Scores").GetChild(0).GetComponent<Text>().text);
        }

        [Fact]
        public void DeathSavesThePeakAreaAndShowsTheScore()
        {
            Game.Start();
            Game.Play().Cells[0].SetArea(30);
            // The cell dies at area 30, so both the score shown and the high score saved are 30.
            Game.Run("eaten", "wait 0.1");

            Assert.True(Game.Active("RespawnCanvas"));
            Assert.False(Game.Active("GameplayCanvas"));
            Assert.Equal("Score = 30", Game.Find<Text>("ScoreText").text);
            Assert.Equal(30, PlayerManager.Instance.GetPlayerDataFromDisk().HighScore);
        }

        [Fact]
        public void RespawnSpawnsAgainUnderTheNewNameAndMenuLeaves()
        {
            Game.Start();
            Game.Play();
            // After dying, the player renames to Cid before RespawnButton; the name reaches both
            // the saved profile and the new single cell's label.
            Game.Run("eaten", "wait 0.1", "name Cid", "click RespawnButton");

            Assert.Equal("Cid", PlayerManager.Instance.GetPlayerDataFromDisk().Name);
            Assert.Equal("Cid", Assert.Single(Game.Local.Cells).Name.text);
            Assert.True(Game.Active("GameplayCanvas"));

            // A second death followed by MenuButton goes back to MainMenu, whose name field is
            // filled from the saved name.
            Game.Run("eaten", "wait 0.1", "click MenuButton", "wait 0.1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal("Cid", Game.Find<InputField>("NameInputField").text);
        }

        [Fact]
        public void AnEmptyNamePlaysAsSomeone()
        {
            Game.Start();
            // An empty name shows as Someone on the cell.
            Assert.Equal("Someone", Game.Play("").Cells[0].Name.text);
        }

        [Theory]
        [InlineData("click BackButton")]
        [InlineData("pause")]
        [InlineData("blur")]
        [InlineData("wait 60.1")]
        public void LeavingDisconnectsToTheMenu(string command)
        {
            Game.Start();
            Game.Play();
            // Each command leads to the menu within 0.1 s; wait 60.1 lets 60.1 s pass with no
            // other command, and that alone also ends the game.
            Game.Run(command, "wait 0.1");

            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.False(PhotonNetwork.connected);
        }

        [Fact]
        public void RegainingFocusKeepsTheGame()
        {
            Game.Start();
            Game.Play();
            // Focus, unlike blur, keeps both the Game scene and the connection.
            Game.Run("focus", "wait 0.1");

            Assert.Equal("Game", Application.loadedLevelName);
            Assert.True(PhotonNetwork.connected);
        }

        [Fact]
        public void QuitOnLogoutQuitsOnTheNextLobby()
        {
            Game.Start();
            // Set after Game.Start, which clears QuitOnLogout; clicking PlayButton then makes the
            // engine quit.
            MultiplayerConnector.QuitOnLogout = true;
            Game.Run("click PlayButton");

            Assert.True(Engine.HasQuit);
        }

        [Fact]
        public void TheGridDrawsTheBorderAndALineEveryFiveUnits()
        {
            Game.Start();
            Game.Play();

            var grid = GameObject.Find("Grid").transform;
            // Of the 4 + 20 + 20 children, the first is the left border edge from (-50, -50) up to
            // (-50, 50). The 100-unit field at one line every five units gives 100 / 5 = 20 lines
            // each way.
            Assert.Equal(4 + 20 + 20, grid.childCount);
            var border = grid.GetChild(0).GetComponent<LineRenderer>();
            Assert.Equal(new Vector3(-50, -50, 0), border.GetPosition(0));
            Assert.Equal(new Vector3(-50, 50, 0), border.GetPosition(1));
        }

        [Fact]
        public void AnotherClientsCellsAreKinematicTriggersThatFollowItsState()
        {
            Game.Start();
            Game.Play();
            Game.Run("player Bob 20 10 10");
            var cell = UnityEngine.Object.FindObjectsOfType<Cell>().Single(c => !c.photonView.isMine);

            Assert.True(cell.Rigidbody2D.isKinematic);
            Assert.True(cell.CircleCollider2D.isTrigger);
            Assert.Equal(20, cell.Area);
            // One state stream sets the remote cell's position to (5, 6) and its area to 25
            // directly, with no wait.
            PhotonNetwork.ReceiveStream(cell.photonView, new Vector3(5, 6, 0), Quaternion.identity, 25f, Quaternion.identity);
            Assert.Equal(new Vector3(5, 6, 0), cell.transform.position);
            Assert.Equal(25, cell.Area);
        }

        [Fact]
        public void TheTestComponentPushesItsBodyAtTenTimesItsDrag()
        {
            Game.Start();
            var body = new GameObject("Test").AddComponent<Rigidbody2D>();
            body.drag = 0.5f;
            body.gameObject.AddComponent<Test>();
            Game.Run("wait 0.02");

            // 1.01 is the stub's drag divisor 1 + 0.5 × 0.02 for one 0.02 s step, so before drag
            // the body had reached a velocity of 5, ten times its drag of 0.5.
            Assert.Equal(5 / 1.01f, body.velocity.x, 3);
        }
    }
}
