using UnityEngine;

/// <summary>
/// MenuScene's world: the Time of Day sky with its sun, the hangar light, the main camera with its cinematic shots,
/// the showroom (MenuSpawnController) with the ground spots where the aircraft stands in the hangar, cargo and
/// weather scenes, their cargo and the windsock, the aircraft catalogue and the menu's sounds.
/// </summary>
public static partial class MenuScene
{
    /// <summary> The spots: 0 in flight (placed by the code), 1 the hangar (light aircraft), 2 the airliners' apron,
    /// 3 the military base, 4 the weather field; with the camera's distance from each. </summary>
    static readonly (string name, Vector3 position, float cameraDistance)[] Spots =
    {
        ("Flying", new Vector3(0, 3000, 0), 0), ("Hangar", new Vector3(2000, 0, 0), 16), ("Apron", new Vector3(3000, 0, 0), 55),
        ("Base", new Vector3(4000, 0, 0), 28), ("Field", new Vector3(5000, 0, 0), 30),
    };

    static void Showroom()
    {
        var sky = new GameObject("Sky Dome");
        sky.AddComponent<TOD_Sky>();
        sky.AddComponent<TOD_Time>();
        sky.AddComponent<TOD_WeatherManager>();
        sky.AddComponent<TOD_Animation>();
        var sun = Object3D("Sun", sky, Vector3.zero, new Vector3(50, -30, 0)).AddComponent<Light>();
        sun.type = LightType.Directional;
        sun.shadows = LightShadows.Soft;
        RenderSettings.sun = sun;
        var hangarLight = Object3D("Hangar Light", null, new Vector3(2000, 20, 0), new Vector3(70, 0, 0)).AddComponent<Light>();
        hangarLight.type = LightType.Directional;
        hangarLight.enabled = false;

        var cameraGo = Object3D("Main Camera", null, new Vector3(95, 3000, -65));
        cameraGo.tag = "MainCamera";
        var camera = cameraGo.AddComponent<Camera>();
        camera.fieldOfView = 20;
        camera.nearClipPlane = 10;
        camera.farClipPlane = 50000;
        cameraGo.AddComponent<AudioListener>();
        var shots = cameraGo.AddComponent<MenuCameraAnimation>();
        shots.cameraSpeed = new float[] { 20, 15, 20, 8, 6, 10, 12, 10 };

        var showroom = new GameObject("Showroom");
        spawnController = showroom.AddComponent<MenuSpawnController>();
        spawnController.cameraAnimation = shots;
        spawnController.mainCamera = camera;
        spawnController.hangarDirectionalLight = hangarLight;
        spawnController.sceneDirectionalLight = sun;
        spawnController.aircraftsTransforms = new Transform[Spots.Length];
        spawnController.camerasTransforms = new Transform[Spots.Length];
        spawnController.layersScenario = new LayerMask[Spots.Length];
        var spots = Object3D("Spots", showroom, Vector3.zero);
        var cameras = Object3D("Cameras", showroom, Vector3.zero);
        for (int i = 0; i < Spots.Length; i++)
        {
            var spot = Object3D(Spots[i].name, spots, Spots[i].position);
            spawnController.aircraftsTransforms[i] = spot.transform;
            // the camera stands ahead and to the left of the aircraft, a little above, looking at it
            var view = Object3D(Spots[i].name, cameras, Spots[i].position + new Vector3(-0.6f, 0.2f, 0.8f) * Spots[i].cameraDistance);
            view.transform.LookAt(spot.transform.position + Vector3.up * 2);
            spawnController.camerasTransforms[i] = view.transform;
            spawnController.layersScenario[i] = -1;
            if (i > 0)
                Ground(spot);
        }

        // the payload scenes' cargo: ten loads beside each aircraft, shown in proportion to the payload
        var cargo = Object3D("Cargo", showroom, Vector3.zero);
        spawnController.cargoTransforms = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            var group = Object3D(Spots[i + 1].name + " Cargo", cargo, Spots[i + 1].position + new Vector3(12, 0, -8));
            for (int j = 0; j < 10; j++)
                Box(Object3D("Load " + j, group, new Vector3(j * 2.5f, 0.75f, 0)), new Vector3(2, 1.5f, 2));
            spawnController.cargoTransforms[i] = group.transform;
        }

        var windsock = Object3D("Windsock", spots.transform.Find("Field").gameObject, new Vector3(14, 0, 10));
        var sock = windsock.AddComponent<TGWindSock>();
        sock.myAnimation = windsock.AddComponent<Animator>();
        sock.pivot = Object3D("Pivot", windsock, new Vector3(0, 6, 0)).transform;

        var catalogue = new GameObject("Airplanes Type Manager").AddComponent<AirplanesTypeManager>();
        catalogue.airplanesTxtFile = MenuPrefabs.Catalogue();

        var audio = new GameObject("Menu Audio").AddComponent<MenuAudioManager>();
        audio.audioMenuMusic = Sound(audio.gameObject, "Music", "menu_music", true);
        audio.audioChime = Sound(audio.gameObject, "Chime", "menu_chime", false);
        audio.audioClick = Sound(audio.gameObject, "Click", "menu_click", false);
    }

    static AudioSource Sound(GameObject parent, string name, string clip, bool music)
    {
        var source = Object3D(name, parent, Vector3.zero).AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        source.loop = music;
        source.playOnAwake = music;
        return source;
    }

    static void Ground(GameObject spot)
    {
        var ground = Object3D("Ground", spot, Vector3.zero);
        ground.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Ground", bounds = new Bounds(Vector3.zero, new Vector3(200, 0, 200)) };
        ground.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>(spot.name + "_ground");
    }

    static void Box(GameObject go, Vector3 size)
    {
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Box", bounds = new Bounds(Vector3.zero, size) };
        go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("cargo");
    }
}
