/*
 * Drives the menu through scripted clicks and waits with Scene.DoAll, then checks the network and
 * analytics state those clicks leave. The multiplayer test follows one path: connect when the menu
 * shows, meet the subscription gate, grant the purchases, pick an aircraft in Free Flight, join a
 * room in GameScene, send state RPCs and stream the position, crash, leave and join again. The
 * analytics test clears AnalyticsEvent.sentEvents first, so only the free flight, replay and
 * mission events of its own run are counted.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary> Multiplayer on the Photon stand-in (J31) and the analytics events (J32), played from the menu. </summary>
public class MultiplayerTests
{
    /// <summary>
    /// Paths are quoted inside the commands because they contain spaces; TopBar holds the section
    /// buttons and Screen the multiplayer page.
    /// </summary>
    const string TopBar = "Menu Canvas/Screens/Top Bar", Screen = "Menu Canvas/Screens/Multiplayer";
    const string Paused = "GAME_UI/Bkg/SCREEN PAUSE/Background/SimulationPaused";

    [Fact]
    public void J31_PlayOnlineJoinsARoomSpawnsThePlayerRelaysItsStateAndLeaves()
    {
        Scene.Load("MenuScene");
        try
        {
            // the menu connects as it shows; without the premium club, Play shows the subscription
            Scene.DoAll("wait 0.1", $"click \"{TopBar}/Multiplayer\"", $"click \"{Screen}/Play\"");
            // Both values are compared as one tuple, so a failure reports them together.
            Assert.Equal((ClientState.JoinedLobby, true), (PhotonNetwork.connectionStateDetailed, TGTools.Subscription.canvasVisible));
            // With the club granted, the Buy Multiplayer panel must be hidden; the second grant is
            // for the aircraft picked below.
            Scene.Grant("premiumclubmonthly");
            Scene.Grant("arbus320");
            Assert.False(HostCommands.Find(Screen + "/Buy Multiplayer").activeSelf);
            const string aircraftPanel = "Menu Canvas/Free Flight/Aircraft";
            // The waits give the Free Flight screen time before its clicks and after the choice.
            Scene.DoAll($"click \"{TopBar}/Free Flight\"", "wait 1.5", $"click \"{aircraftPanel}/Family\"", $"click \"{aircraftPanel}/Families/Viewport/Content/arbus320\"", "wait 1.5");
            Scene.DoAll($"click \"{TopBar}/Multiplayer\"", $"click \"{Screen}/Play\"", "wait 0.5");

            Assert.Equal(("GameScene", "MULTIPLAYER"), (EngineLoop.CurrentScene, PlayerPrefs.GetString("GAME_MODE")));
            Assert.StartsWith("lasvegas", PhotonNetwork.room.Name);
            TGAircraft aircraft = GameManager.instance.aircraft;
            var player = GameManager.instance.multiplayerPlayerObj.GetComponent<PlayerMutiplayerController>();
            Assert.True(player.photonView.isMine);
            Assert.StartsWith("Player ", player.userName);  // not signed in: no user name
            // The first RPC after spawning carries the chosen aircraft, with its id a320 first and
            // its display name fourth.
            Assert.Equal(new object[] { "a320", 1, "", "AIRBUS A320", 0 }, PhotonNetwork.sentRpcs[0].parameters);

            // the state events go out as RPCs; the position goes to the stream
            PhotonNetwork.sentRpcs.Clear();
            // Because sentRpcs was cleared, the distinct names checked below come only from these
            // keys, the Engine Fire failure set from the pause menu, and the crash.
            Scene.DoAll("key L", "key G", "key F", "key I", "key P", $"click GAME_UI/Bkg/HUD/ButtonPause", $"click \"{Paused}/Failures/Engine Fire\"",
                $"click \"{Paused}/ButtonResume\"", "wait 0.2");
            // lastOnSerializeDataSent[0] is the streamed position; it must equal the transform
            // position minus GameManager.WorldOffset within 0.5 m, so the floating-origin shift is
            // removed before sending.
            Vector3 sent = (Vector3)player.photonView.lastOnSerializeDataSent[0];
            Assert.True(Vector3.Distance(sent, aircraft.transform.position - GameManager.WorldOffset) < 0.5f);
            // Placed 60 m up and 60 m ahead with 40 m/s downward, the aircraft hits the ground
            // within the 2 s wait.
            Scene.DoAll($"set \"{aircraft.name}\" Transform position 0,60,60", $"set \"{aircraft.name}\" Rigidbody velocity 0,-40,0", "wait 2");
            Assert.True(aircraft.destroyed);
            // Distinct and OrderBy make the check ignore how often and in what order each RPC went
            // out; the expected list is alphabetical.
            var rpcs = PhotonNetwork.sentRpcs.Select(r => r.methodName).Distinct().OrderBy(n => n);
            Assert.Equal(new[] { "AirplaneStateChanged", "EngineDamageStateChanged", "EngineStateChanged", "FlapStateChanged", "GearStateChanged",
                "LightStateChanged", "SpoilerStateChanged" }, rpcs);
            Assert.Equal(new object[] { true }, PhotonNetwork.sentRpcs.Last(r => r.methodName == "AirplaneStateChanged").parameters);

            // leaving: back in the menu, out of the room, ready for a free flight
            PhotonNetwork.room.IsOpen = false;  // closed by its master: the next Play can't join it and makes a room
            // Menu from the pause screen returns to MenuScene with the client back in the lobby,
            // not disconnected.
            Scene.DoAll("click GAME_UI/Bkg/HUD/ButtonPause", $"click \"{Paused}/ButtonMenu\"", "wait 0.2");
            Assert.Equal(("MenuScene", ClientState.JoinedLobby, false), (EngineLoop.CurrentScene, PhotonNetwork.connectionStateDetailed, MultiplayerPlayButton.IsMultiplayerGame));
            Assert.Null(PhotonNetwork.room);
            Scene.DoAll($"click \"{TopBar}/Multiplayer\"", $"click \"{Screen}/Play\"", "wait 0.5");
            // IsOpen true shows this is a new room and not the one closed above.
            Assert.True(EngineLoop.CurrentScene == "GameScene" && PhotonNetwork.room.IsOpen);
            // Called last, so it covers every step of the run.
            Scene.NoErrors();
        }
        finally
        {
            // The flag is static and outlives the test, so it is reset even when an assertion
            // throws.
            MultiplayerPlayButton.IsMultiplayerGame = false;
        }
    }

    [Fact]
    public void J32_FreeFlightReplayAndMissionEventsAreSent()
    {
        Scene.Load("MenuScene");
        // Cleared after the menu loads, so indexes 0 to 2 are this run's events.
        AnalyticsEvent.sentEvents.Clear();
        // Weather preset 7 and payload 0.5 must come out in the FREE_FLIGHT event as Stormy and
        // 50.
        Scene.DoAll($"click \"{TopBar}/Free Flight\"", "wait 1.5", "click \"Menu Canvas/Free Flight/Tabs/Weather\"",
            "set \"Menu Canvas/Free Flight/Weather/Preset/Slider\" Slider value 7", "click \"Menu Canvas/Free Flight/Tabs/Payload\"",
            "set \"Menu Canvas/Free Flight/Payload/Load/Slider\" Slider value 0.5", "click \"Menu Canvas/Fly Button\"", "wait 2");
        Scene.DoAll("click GAME_UI/Bkg/HUD/ButtonPause", $"click \"{Paused}/ButtonBestMoments\"");
        // Private 2 is clicked before Private 1, so the MISSION event must report the last
        // selection.
        Scene.DoAll("load MenuScene", $"click \"{TopBar}/Missions\"", "click \"Menu Canvas/Missions/Tree/Private/Private 2\"", "click \"Menu Canvas/Missions/Tree/Private/Private 1\"", "click \"Menu Canvas/Fly Button\"");

        // Select keeps send order, so this also checks the order of the three events.
        Assert.Equal(new[] { "FREE_FLIGHT", "REPLAY", "MISSION" }, AnalyticsEvent.sentEvents.Select(e => e.Key));
        Assert.Equal(new object[] { "lasvegas", "KLAS", "Runway 01R", -1, 50, "Stormy", 0, 0 }, AnalyticsEvent.sentEvents[0].Value.Values);
        Assert.Equal(1, AnalyticsEvent.sentEvents[1].Value["ReplayUsed"]);
        Assert.Equal(new object[] { "Private", 1, "Fly", "First Flight" }, AnalyticsEvent.sentEvents[2].Value.Values);
        Scene.NoErrors();
    }
}
