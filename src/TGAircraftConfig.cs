/*
 * Builds file paths for an aircraft's livery, set, extra, cockpit and shadow textures and loads
 * them from asset bundles under the streaming assets folder. It then creates new materials from
 * named shaders and assigns them to the serialized renderers. LoadTexture chooses high or low
 * texture folders by whether the aircraft is the player's, then picks the livery by index. It
 * stores the full bundle paths in private fields, and ReleaseTextures later uses those same paths
 * to unload the bundles. Several renderers are given the same material instance, so any change to
 * one material shows on all renderers that share it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class TGAircraftConfig
{

    [Header("------------------ LIVERY LIST ------------------")]
    public List<TGAircraftLivery> liveryList;
    public string    title;
    public string    cargo;
    [Header("------------------ TEXTURES ------------------")]
    public Texture2D texture_propeller;
    /// <summary>
    /// Bundle file names, lowercased before they are appended to their folder path; an empty or
    /// null name skips loading that texture.
    /// </summary>
    public string    texture_set;
    public string    texture_shadow;
    public string    texture_extra;

    /// <summary>
    /// Read only when LoadTexture is called with load_cockpit_textures set to true.
    /// </summary>
    public string    cockpit_day;
    public string    cockpit_night;

    [Header("------------------ RENDERERS ------------------")]
    public Renderer COCKPIT_COCKPIT;
    public Renderer COCKPIT_GLASS;
    public Renderer COCKPIT_AIRPLANE;
    public Renderer COCKPIT_CHROME;

    public Renderer AIRPLANE_GLASS;
    public Renderer AIRPLANE_OPACITY_DEFAULT;
    public Renderer AIRPLANE_OPACITY_CARGO;
    public Renderer AIRPLANE_AIRPLANE;
    public Renderer AIRPLANE_AIRPLANE_LOD;
    public Renderer AIRPLANE_EXTRA_LOD;
    public Renderer AIRPLANE_GEAR;
    public Renderer AIRPLANE_CHROME;
    public Renderer AIRPLANE_EXTRA;
    public Renderer[] AIRPLANE_PROPELLER_BLUR;
    public Renderer[] AIRPLANE_PROPELLER_FIXED;

    public Material shadowMaterial;

    //---------------------------------paths
    private string texture_folder_livery;
    private string texture_folder_set;
    private string texture_folder_cockpit;
    private string texture_folder_shadow;
    private string airplaneFolder;

    /// <summary>
    /// Full bundle paths from the last LoadTexture call; they are kept so ReleaseTextures can
    /// unload the same bundles, and they are not cleared afterwards.
    /// </summary>
    private string extra_file;
    private string livery_file;
    private string set_file;
    private string cockpit_day_file;
    private string cockpit_night_file;
    private string shadow_file;

    /// <summary>
    /// Used here only to find the "airplane_shadow" child under its aircraftTransform.
    /// </summary>
    public TGAircraft aircraft;

    /// <summary>
    /// Unloads each bundle whose path LoadTexture recorded; before any load, all paths are null and
    /// nothing happens.
    /// </summary>
    public void ReleaseTextures()
    {
        if (livery_file != null)
            TGAssetBundleManager.UnloadAssetBundle(livery_file);
        if (extra_file != null)
            TGAssetBundleManager.UnloadAssetBundle(extra_file);
        if (set_file != null)
            TGAssetBundleManager.UnloadAssetBundle(set_file);
        if (cockpit_day_file != null)
            TGAssetBundleManager.UnloadAssetBundle(cockpit_day_file);
        if (cockpit_night_file != null)
            TGAssetBundleManager.UnloadAssetBundle(cockpit_night_file);
        if (shadow_file != null)
            TGAssetBundleManager.UnloadAssetBundle(shadow_file);
    }

    /// <summary>
    /// index selects the livery, isPlayer picks the high or low resolution folders, and
    /// isHelicopter picks the root folder; cockpit textures load only when load_cockpit_textures is
    /// true.
    /// </summary>
    public void LoadTexture(int index, bool load_cockpit_textures, bool isPlayer, bool isHelicopter)
    {
        airplaneFolder = ( isHelicopter ? "helicopter" : "airplane" );

        if (isPlayer)
        {
            texture_folder_livery = "/aircraft_textures/" + airplaneFolder + "/livery_high/";
            texture_folder_set = "/aircraft_textures/" + airplaneFolder + "/set_high/";
        }
        else
        {
            texture_folder_livery = "/aircraft_textures/" + airplaneFolder + "/livery_low/";
            texture_folder_set = "/aircraft_textures/" + airplaneFolder + "/set_low/";
        }

        texture_folder_cockpit = "/aircraft_textures/" + airplaneFolder + "/cockpit/";
        texture_folder_shadow  = "/aircraft_textures/" + airplaneFolder + "/shadow/";

        // An index past the end logs an error and falls back to the first livery, so liveryList
        // must hold at least one entry.
        if (index >= liveryList.Count)
        {
            Debug.LogError("[PARSER] nao encontrada livery no indice: " + index);
            index = 0;
        }

        // Example: a player airplane with livery "ABC" gives streamingAssetsPath +
        // "/aircraft_textures/airplane/livery_high/abc", and the asset name passed is the file
        // name "abc".
        livery_file = Application.streamingAssetsPath + texture_folder_livery + liveryList[index].texture.ToLower();
        set_file    = Application.streamingAssetsPath + texture_folder_set + texture_set.ToLower();
        // The extra texture is read from the livery folder, not the set folder.
        extra_file  = Application.streamingAssetsPath + texture_folder_livery + texture_extra.ToLower();

        if (load_cockpit_textures)
        {
            cockpit_day_file   = Application.streamingAssetsPath + texture_folder_cockpit + cockpit_day.ToLower();
            cockpit_night_file = Application.streamingAssetsPath + texture_folder_cockpit + cockpit_night.ToLower();
        }

        Texture2D liveryTex = null, extraTex = null, setTex = null, cockpit_dayTex = null, cockpit_nightTex = null;

        if (!string.IsNullOrEmpty(liveryList[index].texture))
        {
            liveryTex = TGAssetBundleManager.LoadAssetFromAssetBundle<Texture2D>(livery_file, Path.GetFileName(livery_file));
        }

        if (!string.IsNullOrEmpty(texture_extra))
            extraTex = TGAssetBundleManager.LoadAssetFromAssetBundle<Texture2D>(extra_file, Path.GetFileName(extra_file));

        if (!string.IsNullOrEmpty(texture_set))
            setTex = TGAssetBundleManager.LoadAssetFromAssetBundle<Texture2D>(set_file, Path.GetFileName(set_file));

        if (!string.IsNullOrEmpty(cockpit_day) && load_cockpit_textures)
            cockpit_dayTex = TGAssetBundleManager.LoadAssetFromAssetBundle<Texture2D>(cockpit_day_file, Path.GetFileName(cockpit_day_file));

        if (!string.IsNullOrEmpty(cockpit_night) && load_cockpit_textures)
            cockpit_nightTex = TGAssetBundleManager.LoadAssetFromAssetBundle<Texture2D>(cockpit_night_file, Path.GetFileName(cockpit_night_file));

        // Without a day cockpit texture, including every call with load_cockpit_textures false,
        // all four cockpit renderers are hidden; they still get materials below.
        if (cockpit_dayTex == null)
        {
            if (COCKPIT_COCKPIT != null)
                COCKPIT_COCKPIT.enabled = false;
            if (COCKPIT_GLASS != null)
                COCKPIT_GLASS.enabled = false;
            if (COCKPIT_AIRPLANE != null)
                COCKPIT_AIRPLANE.enabled = false;
            if (COCKPIT_CHROME != null)
                COCKPIT_CHROME.enabled = false;
        }

        // When both opacity renderers exist, the cargo renderer shares the default renderer's
        // material instance; otherwise the cargo renderer gets its own material.
        if (AIRPLANE_OPACITY_DEFAULT != null)
        {
            AIRPLANE_OPACITY_DEFAULT.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-TRANSPARENCY"));
            AIRPLANE_OPACITY_DEFAULT.sharedMaterial.SetTexture("_MainTex", liveryTex);
            AIRPLANE_OPACITY_DEFAULT.sharedMaterial.SetTexture("_WindowMask", setTex);

            if (AIRPLANE_OPACITY_CARGO != null)
                AIRPLANE_OPACITY_CARGO.sharedMaterial = AIRPLANE_OPACITY_DEFAULT.sharedMaterial;
        }
        else if (AIRPLANE_OPACITY_CARGO != null)
        {
            AIRPLANE_OPACITY_CARGO.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-TRANSPARENCY"));
            AIRPLANE_OPACITY_CARGO.sharedMaterial.SetTexture("_MainTex", liveryTex);
            AIRPLANE_OPACITY_CARGO.sharedMaterial.SetTexture("_WindowMask", setTex);
        }

        // Only one opacity variant stays active: the cargo one when the livery's cargo flag is
        // set, the default one when it is not.
        if (AIRPLANE_OPACITY_DEFAULT != null)
            AIRPLANE_OPACITY_DEFAULT.gameObject.SetActive(!liveryList[index].cargo);

        if (AIRPLANE_OPACITY_CARGO != null)
            AIRPLANE_OPACITY_CARGO.gameObject.SetActive(liveryList[index].cargo);

        if (AIRPLANE_AIRPLANE != null)
        {
            AIRPLANE_AIRPLANE.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-DIFUSE"));
            AIRPLANE_AIRPLANE.sharedMaterial.SetTexture("_MainTex", liveryTex);
            AIRPLANE_AIRPLANE.sharedMaterial.SetTexture("_WindowMask", setTex);

            // The gear and the cockpit's airplane renderer share the body material, so they use
            // the same livery and window mask textures.
            if (AIRPLANE_GEAR != null)
                AIRPLANE_GEAR.sharedMaterial = AIRPLANE_AIRPLANE.sharedMaterial;
            if (COCKPIT_AIRPLANE != null)
                COCKPIT_AIRPLANE.sharedMaterial = AIRPLANE_AIRPLANE.sharedMaterial;
        }

        // The LOD body gets a separate material with the same textures, so changes to the main
        // body material do not reach it.
        if (AIRPLANE_AIRPLANE_LOD != null)
        {
            AIRPLANE_AIRPLANE_LOD.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-DIFUSE"));
            AIRPLANE_AIRPLANE_LOD.sharedMaterial.SetTexture("_MainTex", liveryTex);
            AIRPLANE_AIRPLANE_LOD.sharedMaterial.SetTexture("_WindowMask", setTex);
        }

        // Blurred propellers use the serialized propeller texture, and one material is shared
        // across the whole array.
        if (AIRPLANE_PROPELLER_BLUR.Length > 0)
        {
            Material    mtPropeller = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-PROPELLER"));
            mtPropeller.SetTexture("_MainTex", texture_propeller);
            foreach (Renderer renderer in AIRPLANE_PROPELLER_BLUR)
            {
                renderer.sharedMaterial = mtPropeller;
            }
        }
        // Fixed propellers use the propeller shader with the livery and set textures, which
        // differs from the blurred propellers.
        if (AIRPLANE_PROPELLER_FIXED != null)
        {
            Material    mtPropeller = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-PROPELLER"));
            mtPropeller.SetTexture("_MainTex", liveryTex);
            mtPropeller.SetTexture("_WindowMask", setTex);
            foreach (Renderer renderer in AIRPLANE_PROPELLER_FIXED)
            {
                renderer.sharedMaterial = mtPropeller;
            }
        }

        if (AIRPLANE_EXTRA != null)
        {
            AIRPLANE_EXTRA.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-EXTRA"));
            AIRPLANE_EXTRA.sharedMaterial.SetTexture("_MainTex", extraTex);
        }

        if (AIRPLANE_EXTRA_LOD != null)
        {
            AIRPLANE_EXTRA_LOD.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-EXTRA"));
            AIRPLANE_EXTRA_LOD.sharedMaterial.SetTexture("_MainTex", extraTex);
        }

        //-------------------------COCKPIT
        if (COCKPIT_COCKPIT != null)
        {
            // _DayTex and _NightTex may be null when cockpit loading is off or the names are
            // empty.
            COCKPIT_COCKPIT.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-COCKPIT-DIFUSE"));
            COCKPIT_COCKPIT.sharedMaterial.SetTexture("_DayTex", cockpit_dayTex);
            COCKPIT_COCKPIT.sharedMaterial.SetTexture("_NightTex", cockpit_nightTex);
        }

        // Chrome materials get no textures; the cockpit chrome shares the airplane chrome material
        // when both exist.
        if (AIRPLANE_CHROME != null)
        {
            AIRPLANE_CHROME.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-CHROME"));

            if (COCKPIT_CHROME != null)
                COCKPIT_CHROME.sharedMaterial = AIRPLANE_CHROME.sharedMaterial;
        }
        else if (COCKPIT_CHROME != null)
        {
            COCKPIT_CHROME.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-CHROME"));
        }

        if (AIRPLANE_GLASS != null)
        {
            AIRPLANE_GLASS.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-GLASS"));
        }

        if (COCKPIT_GLASS != null)
        {
            // Only the cockpit glass overrides reflection and transparency; the airplane glass
            // keeps the shader's own values.
            COCKPIT_GLASS.sharedMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-GLASS"));
            COCKPIT_GLASS.sharedMaterial.SetFloat("_Reflection", 0.25f);
            COCKPIT_GLASS.sharedMaterial.SetFloat("_Transparency", 0.25f);
        }

        //Sombra
        shadow_file  = Application.streamingAssetsPath + texture_folder_shadow + texture_shadow.ToLower();
        // The shadow path is built even when no shadow name is set; loading happens only for a
        // non-null name.
        Texture2D shadowTex = null;

        if (texture_shadow != null)
        {
            shadowTex = TGAssetBundleManager.LoadAssetFromAssetBundle<Texture2D>(shadow_file, Path.GetFileName(shadow_file));
        }


        // The shadow material is applied only when a texture loaded and the child exists; it is
        // stored in shadowMaterial and assigned through .material, which gives the renderer its
        // own instance.
        if (shadowTex != null)
        {
            Transform shadowTransform = aircraft.aircraftTransform.Find("airplane_shadow");
            if (shadowTransform != null)
            {
                shadowMaterial = new Material(Resources.Load<Shader>("TGAircraft-AIRCRAFT-SHADOW"));
                shadowMaterial.SetTexture("_MainTex", shadowTex);
                MeshRenderer shadowMesh = shadowTransform.GetComponent<MeshRenderer>();
                shadowMesh.material = shadowMaterial;
            }
        }

        // A full garbage collection is forced after all the textures and materials are created.
        System.GC.Collect();
    }
}
