/*
 * Loads one visual theme's Unity resources and hands them out: five materials from the theme's own
 * folder, a sky material, an icon and two colours. Renderers can swap their material for the
 * theme's version through GetMaterial, which matches by base material name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Decoracio
{

    public string nom;
    public Dictionary<string, Material> arMats;
    //Materials
    public Material mtValla;
    public Material mtVallaTrans;
    public Material mtTerra;
    public Material mtTerraTrans;
    public Material mtTerraMig;
    public Material mtTerraMigTrans;
    public Material mtTerraCanto;
    public Material mtTerraCantoTrans;
    public Material mtTerraCantoMig;
    public Material mtTerraCantoMigTrans;
    public Material mtTerraPlana;
    public Material mtTerraPlanaTrans;
    public Material mtSky;
    public Material mHelp;
    const string ruta = "Materials/";
    Texture2D icon;
    public Color ambientLight;
    public Color glowCanica;
    public string idStr = String.Empty;

    public Decoracio(string _nom, string _idStr, string _sky, float _r, float _g, float _b, int _r2, int _g2, int _b2)
    {
       
        nom = _nom;
        idStr = _idStr;
        arMats = new Dictionary<string, Material>();
        // idStr must already be set, because loadMaterialRuta builds each path from it, e.g.
        // "Materials/" + idStr + "/mtValla". A failed load stores null under its key.
        arMats.Add("mtValla", loadMaterialRuta("mtValla"));
        arMats.Add("mtTerra", loadMaterialRuta("mtTerra"));
        arMats.Add("mtTerraCanto", loadMaterialRuta("mtTerraCanto"));
        arMats.Add("mtTerraPlana", loadMaterialRuta("mtTerraPlana"));
        arMats.Add("mtPipe", loadMaterialRuta("mtPipe"));

        // The sky path skips the theme folder, so _sky is looked up directly under Materials/.
        mtSky = loadMaterial(ruta + _sky);
        ambientLight = new Color(_r, _g, _b);
        // The glow takes integer channels converted through Shared.ColorToFloat, while the ambient
        // floats are used as given.
        glowCanica = new Color(Shared.ColorToFloat(_r2), Shared.ColorToFloat(_g2), Shared.ColorToFloat(_b2));
       icon = Resources.Load("Textures/Decos/" + idStr) as Texture2D;

        if (icon == null)
        {
            icon = Resources.Load("Textures/Decos/Nothing") as Texture2D;
        }
    }

    Material loadMaterial(String _name)
    {
        // mHelp is shared scratch state that every load overwrites. A missing resource is only
        // logged, and null is returned.
        mHelp = Resources.Load(_name) as Material;
        if (mHelp == null) Debug.Log("ERROR AL CARREGAR EL MATERIAL. RUTA: " + _name);
        return mHelp;
    }

    Material loadMaterialRuta(String _name)
    {
        return loadMaterial(ruta + idStr + "/" + _name);
    }

    public Material GetMaterial(Material mat)
    {
        // Unity names instanced materials like "mtTerra (Instance)", so the suffix is stripped to
        // get the dictionary key "mtTerra".
        string auxName = mat.name.Replace(" (Instance)", string.Empty);


        if(arMats.ContainsKey(auxName))
            return arMats[auxName];

        // With no match, the caller's material is returned unchanged.
        return mat;
    }

    public Material GetMaterialStr(string _idMat)
    {

        // Unlike GetMaterial, an unknown id gives null rather than a fallback.
        if (arMats.ContainsKey(_idMat))
            return arMats[_idMat];
        else
            return null;
    }

    public Texture2D  GetIcon()
    {
        return icon;
    }

    public void SetAmbient(float _r, float _g, float _b)
    {
        ambientLight = new Color(_r, _g, _b);
    }

    public Color GetAmbient()
    {
        return ambientLight;
    }

    public Color GetGlowCanica()
    {
        return glowCanica;
    }

    public Material GetSky()
    {
        return mtSky;
    }
}
