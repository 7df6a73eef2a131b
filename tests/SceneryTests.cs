/*
 * Checks in GameScene that the city's animated props, debug overlays and editor helper scripts
 * work, by sampling transforms before and after timed waits and by reading and writing component
 * members through Scene.Do get, set and call commands. Load always appends the joystick controller
 * preference to the pairs a test passes, so every scene starts with the same input. The tools test
 * triggers each helper once through its field or method, then inspects the objects it changed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary> Scenery props (J33), debug overlays (J34) and the editor tools (J35), in GameScene's city. </summary>
public class SceneryTests
{
    /// <summary>
    /// Both prefixes end with a slash so child names append directly.
    /// </summary>
    const string Props = "lasvegas/Scenery/", Tools = "lasvegas/EditorTools/";

    /// <summary>
    /// With no arguments the scene loads with only the controller preference.
    /// </summary>
    static void Load(params (string, object)[] prefs)
    {
        Scene.Load("GameScene", prefs.Append(("OPTIONS_CONTROLLER", "JOYSTICK")).ToArray());
    }

    static Transform T(string path) { return HostCommands.Find(path).transform; }

    [Fact]
    public void J33_PropsMove()
    {
        Load();
        // Vector3 is a value type, so this copy keeps the starting position while the blimp moves.
        Vector3 blimp = T(Props + "Blimp").position;
        Scene.Do("wait 0.5");
        Scene.NoErrors();
        // A 3 m move along z in 0.5 s, within 0.1 m, means the blimp moves at about 6 m/s.
        Assert.InRange(T(Props + "Blimp").position.z - blimp.z, 2.9f, 3.1f);
        // After the same 0.5 s the sign has swung about 5 to 6 degrees, the globe has turned about
        // 1 degree, and the searchlight has rolled about 18 degrees.
        Assert.InRange(Quaternion.Angle(Quaternion.identity, T(Props + "HangingSign").rotation), 5, 6.01f);
        Assert.InRange(T(Props + "CasinoGlobe").eulerAngles.y, 0.9f, 1.1f);
        Assert.InRange(T(Props + "Searchlight").eulerAngles.z, 17.5f, 18.5f);
        Transform heli = T(Props + "NewsHelicopter");
        Assert.InRange(heli.position.x, -2881, -2878);
        // A dot product above 0.1 puts the helicopter's heading within about 84 degrees of +x.
        Assert.True(Vector3.Dot(heli.forward, Vector3.right) > 0.1f);

        // The bus of the bus landing mission turns its wheels at 250 degrees per second.
        Load(("GAME_MODE", "MISSION"), ("MISSION_SELECTED_PREFAB", "Exhibition 1 - Bus Landing"), ("MISSION_AIRCRAFT", "cessna_182"));
        Transform wheel = T("lasvegas/Exhibition 1 - Bus Landing/Landing On Vehicle/Bus/Body/Wheel RR");
        Quaternion before = wheel.localRotation;
        Scene.Do("wait 0.5");
        // At 250 degrees per second, 0.5 s gives 125 degrees, so the turn must lie between 124 and
        // 126.
        Assert.InRange(Quaternion.Angle(before, wheel.localRotation), 124, 126);
        Scene.NoErrors();
    }

    [Fact]
    public void J34_OverlaysShowFrameRate()
    {
        Load();
        // Both overlays start inactive; the call command activates their GameObjects.
        Scene.Do("call FPSDisplay GameObject SetActive true");
        Scene.Do("call FramerateCounter GameObject SetActive true");
        Scene.Do("wait 2");
        string texts = Scene.Do("texts");
        Assert.Contains("GUI:  16.7 ms (60 fps) (", texts);
        // Appending a newline lets this line, which ends right after fps, match even when it is
        // the last text.
        Assert.Contains("GUI:  16.7 ms (60 fps)\n", texts + "\n");

        Scene.Do("call SignedBankDegreesTest GameObject SetActive true");
        Scene.Do("set SignedBankDegreesTest SignedBankDegreesTest aircraft \"cessna_182(Clone)\"");
        // The test component is pointed at the spawned aircraft, which is then rolled 30 degrees
        // at a 90 degree heading; the signed bank must read -30.
        Scene.Do("set \"cessna_182(Clone)\" Transform eulerAngles 0,90,30");
        Assert.Equal("-30", Scene.Do("get SignedBankDegreesTest SignedBankDegreesTest GetBankDegreesSigned"));
        Scene.Do("wait 0.02");
        // Substring(5) skips the five-character "Log: " prefix, and the invariant culture parses
        // the dot decimal on any machine.
        Assert.Equal(-30, float.Parse(EngineLoop.Log.Last().Substring(5), System.Globalization.CultureInfo.InvariantCulture), 0);
        Scene.Do("load GameScene");
        // Reloading the scene must not leave a second FPSDisplay behind.
        Assert.Single(Object.FindObjectsOfType<FPSDisplay>());
        Scene.NoErrors();
    }

    [Fact]
    public void J35_ToolsDoTheirWork()
    {
        Load();
        Scene.Do("set " + Tools + "Hangars ChangeMaterial changeMaterial true");
        Scene.Do("set " + Tools + "ToolsCanvas/Days SetDateText execute true");
        Scene.Do("set " + Tools + "ToolsCanvas/Ruler RotateAll executar true");
        Scene.Do("set " + Tools + "ToolsCanvas/Panel FindDrawCallOnCanvas executar true");
        // Each tool runs when its trigger field is set true; the short wait lets all four act
        // before the checks.
        Scene.Do("wait 0.02");
        Assert.Equal("Hangar_Night", Scene.Do("get " + Tools + "Hangars/Hangar03 MeshRenderer sharedMaterial"));
        // Days numbers its labels from one, so Day6 reads 7.
        Assert.Equal("7", Scene.Text(Tools + "ToolsCanvas/Days/Day6"));
        Assert.Equal("4", Scene.Do("get " + Tools + "ToolsCanvas/Ruler/Tick4 HUDTracoFade myIndex"));
        // Ticks get their index as myIndex; the marker is not a tick and keeps -1.
        Assert.Equal("-1", Scene.Do("get " + Tools + "ToolsCanvas/Ruler/Marker HUDTracoFade myIndex"));
        Assert.Equal("Transparent", Scene.Do("get " + Tools + "ToolsCanvas/Panel/Icon Image sprite"));
        Assert.Equal("(1, 1, 1)", Scene.Do("get " + Tools + "ToolsCanvas/Panel/Frame RectTransform localScale"));
        // The draw-call tool logs a rejected name with the object's path joined by arrows; only
        // the start of the line is matched.
        Assert.Contains(EngineLoop.Log, l => l.StartsWith("Log: Forbiden Name: lasvegas->EditorTools->ToolsCanvas->Panel->Knob"));

        foreach (string m in new[] { "RemoveLod", "DestroyObjs", "ReplaceFingers", "RemoveLixos" })
            Assert.Equal("ok", Scene.Do("call " + Tools + "AirportBuildings Gambiarras " + m));
        Assert.Null(Scene.Find<LODGroup>(Tools + "AirportBuildings/ControlTower"));
        Assert.Null(EngineLoop.FindPath(Tools + "AirportBuildings/Scaffold"));
        // Cast walks direct children only; exactly two Finger(Clone) copies must be there.
        Assert.Equal(2, T(Tools + "AirportBuildings").Cast<Transform>().Count(t => t.name == "Finger(Clone)"));

        Scene.Do("call " + Tools + "Trees RemoveLods doRay");
        // doRay drops the tree to the ground, leaving its height between -0.2 and 0.01.
        Assert.InRange(T(Tools + "Trees/Tree02").position.y, -0.2f, 0.01f);

        Scene.Do("call " + Tools + "AirportLifeReference ReferenceAirportLifeManager Bake");
        // Bake writes each start point as a position and a heading into AirportLifeManager, then
        // removes the reference component.
        Assert.Equal("[((-4020, 0, -3580), 270)]", Scene.Do("get " + Tools + "AirportLifeReference AirportLifeManager startPoints"));
        Assert.Null(Scene.Find<ReferenceAirportLifeManager>(Tools + "AirportLifeReference"));

        string recorder = Tools + "PathRecorder";
        Scene.Do("call " + recorder + " SetPositionTo CopyCurrent");
        Scene.Do("set " + recorder + " Transform position -4000,100,-3990");
        Scene.Do("call " + recorder + " SetPositionTo CopyCurrent");
        Scene.Do("set " + recorder + " Transform position -4000,100,-4000");
        Scene.Do("call " + recorder + " GameObject SetActive true");
        Scene.Do("wait 0.5");
        // From z -4000, 0.5 s of playback leaves the recorder at about -3995, part way toward the
        // point copied at -3990.
        Assert.InRange(T(recorder).position.z, -3996, -3994);

        string boundary = Scene.Do("call - EdgeHelpers FindBoundary \"0,1,0;1,2,0;2,0,0;2,1,3;1,3,3;3,2,3\"");
        // Each triple is an edge with a third value carried through; the 1-2 and 2-1 edges shared
        // by both triangles drop out, leaving the four outer edges.
        Assert.Equal("[(0, 1, 0), (2, 0, 0), (1, 3, 3), (3, 2, 3)]", boundary);
        // Sorting chains them end to start: 0 to 1, 1 to 3, 3 to 2, then 2 back to 0.
        Assert.Equal("[(0, 1, 0), (1, 3, 3), (3, 2, 3), (2, 0, 0)]", Scene.Do("call - EdgeHelpers SortEdges \"" + boundary + "\""));

        // CityInfo added to the hangars, 4 km from the origin, fits its bounds to their two active unit boxes.
        var fit = HostCommands.Find(Tools + "Hangars").AddComponent<CityInfo>();
        Scene.Do("call " + Tools + "Hangars CityInfo Reset");
        // X extents of 30.5 around two unit boxes mean their centres lie 60 m apart along x.
        Assert.Equal(new Vector3(30.5f, 0.5f, 0.5f), fit.bounds.extents);
        Scene.NoErrors();
    }
}
